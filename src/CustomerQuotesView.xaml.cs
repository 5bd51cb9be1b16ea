namespace Infusion.SyneLin
{
    /// <summary>
    /// View of transactions attached to a customer for quotes
    /// </summary>
    public partial class CustomerQuotesView : InfUserControl
    {
        /// <summary>
        /// Initializes a new instance of the CustomerQuotesView class.
        /// </summary>
        public CustomerQuotesView()
        {
            // Loads the XAML layout; it must run before any named element is used.
            this.InitializeComponent();
        }
    }
}
