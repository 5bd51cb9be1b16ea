namespace Infusion.SyneLin
{
    /// <summary>
    /// Interaction logic for CustomerSalesBudgetView.xaml
    /// </summary>
    public partial class CustomerSalesBudgetView : InfUserControl
    {
        /// <summary>
        /// Initializes a new instance of the CustomerSalesBudgetView class.
        /// </summary>
        public CustomerSalesBudgetView()
        {
            // Builds the XAML-defined content; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
