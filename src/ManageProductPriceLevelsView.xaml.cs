using Infusion;
using System.Windows.Controls;
using System.Windows;

namespace Infusion.SyneLin
{
    /// <summary>
    /// Interaction logic for ManageProductPriceLevelsView.xaml
    /// </summary>
    public partial class ManageProductPriceLevelsView : Infusion.SyneLin.InfUserControl
    {
        /// <summary>
        /// Constructor. Initializes the view.
        /// </summary>
        public ManageProductPriceLevelsView()
        {
            // InitializeComponent loads the XAML layout and must run before any named element is
            // used.
            InitializeComponent();
        }
    }
}
