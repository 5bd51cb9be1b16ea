namespace Infusion.SyneLin
{
    /// <summary>
    /// Interaction logic for AddEditCustomerContractRateView.xaml
    /// </summary>
    public partial class AddEditCustomerContractRateView : InfUserControl
    {
        /// <summary>
        /// Initializes a new instance of the AddEditCustomerContractRateView class.
        /// </summary>
        public AddEditCustomerContractRateView()
        {
            InitializeComponent();
        }
    }
}
