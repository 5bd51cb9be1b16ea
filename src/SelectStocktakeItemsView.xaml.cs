namespace Infusion.SyneLin
{
	/// <summary>
	/// Interaction logic for SelectStocktakeItemsView.xaml
	/// </summary>
	public partial class SelectStocktakeItemsView : InfUserControl
	{
		public SelectStocktakeItemsView()
		{
			// Only loads the XAML; this file adds no event handling.
			this.InitializeComponent();
		}
	}
}
