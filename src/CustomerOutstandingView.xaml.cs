namespace Infusion.SyneLin
{
    /// <summary>
    /// Interaction logic for CustomerOutstandingView.xaml
    /// </summary>
    public partial class CustomerOutstandingView : InfUserControl
    {
        /// <summary>
        /// Initializes a new instance of the CustomerOutstandingView class.
        /// </summary>
        public CustomerOutstandingView()
        {
            // Builds the XAML-defined content; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
