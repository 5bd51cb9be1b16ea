/*
 * Code-behind for a user control whose constructor does nothing beyond loading its XAML layout
 * with InitializeComponent.
 */
using System.Windows.Controls;


namespace Infusion.SyneLin
{
    /// <summary>
    /// Interaction logic for CustomerPendingInvoicesView.xaml
    /// </summary>
    public partial class CustomerPendingInvoicesView : InfUserControl
    {
        public CustomerPendingInvoicesView()
        {
            InitializeComponent();
        }
    }
}
