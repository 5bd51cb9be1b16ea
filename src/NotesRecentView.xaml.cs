namespace Infusion.SyneLin
{
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Media.Animation;

	/// <summary>
	/// Interaction logic for NotesRecentView.xaml
	/// </summary>
	public partial class NotesRecentView : InfUserControl
	{
		/// <summary>
		/// Only loads the XAML; this view adds no code-behind logic.
		/// </summary>
		public NotesRecentView()
		{
			this.InitializeComponent();
		}
	}
}
