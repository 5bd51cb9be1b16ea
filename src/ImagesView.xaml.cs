namespace Infusion.SyneLin
{
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Media.Animation;

	/// <summary>
	/// Interaction logic for ImagesView.xaml
	/// </summary>
	public partial class ImagesView : InfUserControl
	{
		/// <summary>
		/// Only loads the XAML; this view adds no code-behind logic.
		/// </summary>
		public ImagesView()
		{
			this.InitializeComponent();
		}
	}
}
