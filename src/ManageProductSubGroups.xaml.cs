using Infusion;
using System.Windows.Controls;
using System.Windows;

namespace Infusion.SyneLin
{
    /// <summary>
    /// Interaction logic for ManageProductSubGroupsView.xaml
    /// </summary>
    public partial class ManageProductSubGroupsView : Infusion.SyneLin.InfUserControl
    {
        /// <summary>
        /// Constructor. Initializes the view.
        /// </summary>
        public ManageProductSubGroupsView()
        {
            // InitializeComponent loads the XAML layout and must run before named elements are
            // touched.
            InitializeComponent();
        }
    }
}
