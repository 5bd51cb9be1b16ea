/*
 * Code-behind for a WPF user control whose constructor only loads the control's XAML layout.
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
    /// Interaction logic for CbBankDepositChangeTypeView.xaml
    /// </summary>
    public partial class CbBankDepositChangeTypeView : InfUserControl
    {
        /// <summary>
        /// Builds the control; InitializeComponent creates the elements declared in the matching
        /// XAML.
        /// </summary>
        public CbBankDepositChangeTypeView()
        {
            this.InitializeComponent(); 
        }
    }
}
