namespace Infusion.SyneLin
{
	/// <summary>
	/// Interaction logic for ProductUpdatePromoDatesView.xaml
	/// </summary>
	public partial class ProductUpdatePromoDatesView : InfUserControl
	{
		public ProductUpdatePromoDatesView()
		{
			// Only loads the XAML; this file adds no event handling.
			this.InitializeComponent();
		}
	}
}
