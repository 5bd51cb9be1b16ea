namespace Infusion.SyneLin
{
    /// <summary>
    /// Interaction logic for ProductSerialNumbersView.xaml
    /// </summary>
    public partial class ProductSerialNumbersView : InfUserControl
    {
        public ProductSerialNumbersView()
        {
            // Only loads the XAML; this file adds no event handling.
            InitializeComponent();
        }
    }
}
