namespace Infusion.SyneLin
{
    /// <summary>
    /// Interaction logic for ProductSectionQuantityBreaksView.xaml
    /// </summary>
    public partial class ProductSectionQuantityBreaksView : InfUserControl
    {
        public ProductSectionQuantityBreaksView()
        {
            // Only loads the XAML; this file adds no event handling.
            InitializeComponent();
        }
    }
}
