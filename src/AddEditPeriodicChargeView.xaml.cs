namespace Infusion.SyneLin
{
    /// <summary>
    /// Interaction logic for AddEditPeriodicChargeView.xaml
    /// </summary>
    public partial class AddEditPeriodicChargeView : InfUserControl
    {
        /// <summary>
        /// Initializes a new instance of the AddEditPeriodicChargeView class.
        /// </summary>
        public AddEditPeriodicChargeView()
        {
            // Builds the visual tree from XAML; named elements are null before this call.
            this.InitializeComponent();
        }
    }
}
