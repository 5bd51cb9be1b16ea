namespace Infusion.SyneLin
{
    /// <summary>
    /// Interaction logic for SelectModuleView.xaml
    /// </summary>
    public partial class SelectModuleView : InfUserControl
    {
        /// <summary>
        /// Initializes a new instance of the SelectModuleView class.
        /// </summary>
        public SelectModuleView()
        {
            InitializeComponent();
        }
    }
}
