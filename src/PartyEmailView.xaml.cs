namespace Infusion.SyneLin
{
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Media.Animation;

	/// <summary>
	/// Interaction logic for PartyEmailView.xaml
	/// </summary>
	public partial class PartyEmailView : InfUserControl
	{
		/// <summary>
		/// Only loads the XAML; this view adds no code-behind logic.
		/// </summary>
		public PartyEmailView()
		{
			this.InitializeComponent();
		}
	}
}
