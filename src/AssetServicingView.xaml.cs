namespace Infusion.SyneLin
{
    /// <summary>
    /// Interaction logic for AssetServicingView.xaml
    /// </summary>
    public partial class AssetServicingView : InfUserControl
    {
        /// <summary>
        /// Initializes a new instance of the AssetServicingView class.
        /// </summary>
        public AssetServicingView()
        {
            // Only the layout defined in XAML is built; this view has no behaviour here.
            this.InitializeComponent();
           
        }


      

    }
}
