using Infusion;
using System.Windows.Controls;
using System.Windows;

namespace Infusion.SyneLin
{
    /// <summary>
    /// Interaction logic for ManageProductTradeInsView.xaml
    /// </summary>
    public partial class ManageProductTradeInsView : Infusion.SyneLin.InfUserControl
    {
        /// <summary>
        /// Constructor. Initializes the view.
        /// </summary>
        public ManageProductTradeInsView()
        {
            // InitializeComponent loads the XAML layout and must run before named elements are
            // touched.
            InitializeComponent();
        }
    }
}
