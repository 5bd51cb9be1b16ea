namespace Infusion.SyneLin
{
    /// <summary>
    /// Interaction logic for ReportParameterView.xaml
    /// </summary>
    public partial class ReportParameterView : InfUserControl
    {
        /// <summary>
        /// Only loads the XAML layout; this code-behind adds no other logic.
        /// </summary>
        public ReportParameterView()
        {
            InitializeComponent();
        }
    }
}
