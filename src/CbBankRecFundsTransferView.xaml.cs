/*
 * Code-behind for a user control that only loads its XAML-defined layout through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace Infusion.SyneLin
{
    /// <summary>
    /// Interaction logic for CbBankRecFundsTransferView.xaml
    /// </summary>
    public partial class CbBankRecFundsTransferView : InfUserControl
    {
        public CbBankRecFundsTransferView()
        {
            InitializeComponent();
        }
    }
}
