namespace Infusion.SyneLin
{
    /// <summary>
    /// Interaction logic for StandardNotesSoloSelectionView.xaml
    /// </summary>
    public partial class StandardNotesSoloSelectionView : InfUserControl
    {
        /// <summary>
        /// Initializes a new instance of the StandardNotesSoloSelectionView class.
        /// </summary>
        public StandardNotesSoloSelectionView()
        {
            this.InitializeComponent();
        }
    }
}
