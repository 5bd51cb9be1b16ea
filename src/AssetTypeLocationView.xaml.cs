namespace Infusion.SyneLin
{
    /// <summary>
    /// Interaction logic for AssetTypeLocationView.xaml
    /// </summary>
    public partial class AssetTypeLocationView : InfUserControl
    {
        /// <summary>
        /// Initializes a new instance of the AssetTypeLocationView class.
        /// </summary>
        public AssetTypeLocationView()
        {
            // Only the layout defined in XAML is built; this view has no behaviour here.
            this.InitializeComponent();
           
        }


      

    }
}
