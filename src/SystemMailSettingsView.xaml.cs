using Infusion;
using System.Windows.Controls;
using System.Windows;

namespace Infusion.SyneLin
{
    /// <summary>
    /// Interaction logic for SystemMailSettingsView.xaml
    /// </summary>
    public partial class SystemMailSettingsView : Infusion.SyneLin.InfUserControl
    {
        /// <summary>
        /// Constructor. Initialzes the view.
        /// </summary>
        public SystemMailSettingsView()
        {
            // InitializeComponent loads the XAML layout and must run before named elements are
            // touched.
            InitializeComponent();
        }
    }
}
