/*
 * Code-behind for a WPF user control that loads its XAML and then registers itself with the Cinch
 * mediator.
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
    /// Interaction logic for CbReverseBankTranView.xaml
    /// </summary>
    public partial class CbReverseBankTranView : InfUserControl
    {
        public CbReverseBankTranView()
        {
            this.InitializeComponent();
            // Registering with the Cinch mediator lets any MediatorMessageSink methods of this
            // instance receive mediator messages.
            Mediator.Instance.Register(this);
        }
    }
}
