using Infusion;
using System.Windows.Controls;
using System.Windows;

namespace Infusion.SyneLin
{
    /// <summary>
    /// Interaction logic for EmailDefaultsView.xaml
    /// </summary>
    public partial class EmailDefaultsView : Infusion.SyneLin.InfUserControl
    {
        /// <summary>
        /// Constructor. Initializes the view.
        /// </summary>
        public EmailDefaultsView()
        {
            // InitializeComponent loads the XAML layout and must run before named elements are
            // touched.
            InitializeComponent();
        }
    }
}
