namespace Infusion.SyneLin
{
    /// <summary>
    /// Interaction logic for AddEditCustomerView.xaml
    /// </summary>
    public partial class AddEditCustomerView : InfUserControl
    {
        /// <summary>
        /// Initializes a new instance of the AddEditCustomerView class.
        /// </summary>
        public AddEditCustomerView()
        {
            // Loads the XAML layout; it must run before any named element is used.
            this.InitializeComponent();
        }
    }
}
