using System.Windows.Controls;

namespace Infusion.SyneLin
{
    /// <summary>
    /// Interaction logic for UserManagementView.xaml
    /// </summary>
    public partial class UserManagementView : InfUserControl
    {

        /// <summary>
        /// InitializeComponent loads the XAML; named elements are null until it has run.
        /// </summary>
        public UserManagementView()
        {
            InitializeComponent();
        }
    }
}
