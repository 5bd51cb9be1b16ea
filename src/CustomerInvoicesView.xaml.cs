namespace Infusion.SyneLin
{
    /// <summary>
    /// Interaction logic for CustomerInvoicesView.xaml
    /// </summary>
    public partial class CustomerInvoicesView : InfUserControl
    {
        /// <summary>
        /// Initializes a new instance of the CustomerInvoicesView class.
        /// </summary>
        public CustomerInvoicesView()
        {
            // Loads the XAML layout; it must run before any named element is used.
            this.InitializeComponent();
        }
    }
}
