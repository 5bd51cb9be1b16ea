/*
 * Code-behind for a WPF user control whose constructor only loads its XAML layout.
 */
using Infusion.WpfCustomControls;
using System.Windows;
using Cinch;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Controls.Input;

namespace Infusion.SyneLin
{
    /// <summary>
    /// Interaction logic for FinAccountBalancesView.xaml
    /// </summary>
    public partial class FinAccountBalancesView : InfUserControl
    {
        /// <summary>
        /// InitializeComponent creates the XAML-declared elements.
        /// </summary>
        public FinAccountBalancesView()
        {
            this.InitializeComponent();
        }
    }
}
