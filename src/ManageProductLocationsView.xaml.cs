using Infusion;
using System.Windows.Controls;
using System.Windows;

namespace Infusion.SyneLin
{
    /// <summary>
    /// Interaction logic for ManageProductLocationsView.xaml
    /// </summary>
    public partial class ManageProductLocationsView : Infusion.SyneLin.InfUserControl
    {
        /// <summary>
        /// Constructor. Initializes the view.
        /// </summary>
        public ManageProductLocationsView()
        {
            // InitializeComponent loads the XAML layout and must run before named elements are
            // touched.
            InitializeComponent();
        }
    }
}
