namespace Infusion.SyneLin
{
    /// <summary>
    /// Interaction logic for AssetMngExportJournalsView.xaml
    /// </summary>
    public partial class AssetMngExportJournalsView : InfUserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AssetMngExportJournalsView"/> class.
        /// </summary>
        public AssetMngExportJournalsView()
        {
            // Only the layout defined in XAML is built; this view has no further behaviour here.
            this.InitializeComponent();
        }
    }
}
