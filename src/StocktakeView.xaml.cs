namespace Infusion.SyneLin
{
	/// <summary>
	/// Interaction logic for StocktakeView.xaml
	/// </summary>
	public partial class StocktakeView : InfUserControl
	{
		public StocktakeView()
		{
			// Only loads the XAML; this file adds no event handling.
			this.InitializeComponent();
		}
	}
}
