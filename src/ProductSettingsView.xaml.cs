namespace Infusion.SyneLin
{
    /// <summary>
    /// Interaction logic for ProductSettingsView.xaml
    /// </summary>
    public partial class ProductSettingsView : InfUserControl
    {
        public ProductSettingsView()
        {
            // Only loads the XAML; this file adds no event handling.
            InitializeComponent();
        }
    }
}
