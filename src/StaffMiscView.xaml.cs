using System.Windows.Controls;

namespace Infusion.SyneLin
{
    /// <summary>
    /// Interaction logic for StaffMiscView.xaml
    /// </summary>
    public partial class StaffMiscView : InfUserControl
    {
        /// <summary>
        /// InitializeComponent loads the XAML; named elements are null until it has run.
        /// </summary>
        public StaffMiscView()
        {
            InitializeComponent();
        }
    }
}
