namespace Infusion.SyneLin
{
	/// <summary>
	/// Interaction logic for ManagePricebooksView.xaml
	/// </summary>
	public partial class ManagePricebooksView : InfUserControl
	{
		public ManagePricebooksView()
		{
			// Only loads the XAML; this file adds no event handling.
			this.InitializeComponent();
		}
	}
}
