namespace Infusion.SyneLin
{
    /// <summary>
    /// Interaction logic for SerialHistoryProductsView.xaml
    /// </summary>
    public partial class SerialHistoryProductsView : InfUserControl
    {
        public SerialHistoryProductsView()
        {
            // Only loads the XAML; this file adds no event handling.
            InitializeComponent();
        }
    }
}
