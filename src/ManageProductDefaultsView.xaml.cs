using System.Windows;
using System.Windows.Controls;

namespace Infusion.SyneLin
{
    /// <summary>
    /// Interaction logic for ManageProductDefaultsView.xaml
    /// </summary>
    public partial class ManageProductDefaultsView : Infusion.SyneLin.InfUserControl
    {
        /// <summary>
        /// Constructor. Initializes the view.
        /// </summary>
        public ManageProductDefaultsView()
        {
            // InitializeComponent loads the XAML layout and must run before named elements are
            // touched.
            InitializeComponent();
        }
    }
}
