/*
 * Code-behind for a Telerik grid of bank statement lines. Row validation requires a GL account and
 * a tax group on lines that carry an amount, and a button commits pending edits. A Cinch mediator
 * message moves the current cell to a row's first column and starts editing it.
 */
using Infusion.WpfCustomControls;
using System.Windows;
using Cinch;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Controls.Input;
using Infusion.DataObjects.Financials;

namespace Infusion.SyneLin
{
    /// <summary>
    /// Interaction logic for CbStatementLineDetailView.xaml
    /// </summary>
    public partial class CbStatementLineDetailView : InfUserControl
    {
        public CbStatementLineDetailView()
        {
            this.InitializeComponent();
            // Registration is needed for the mediator to route the BankStatementDetailNewLineFocus
            // message to the sink method below.
            Mediator.Instance.Register(this);
        }

        /// <summary>
        /// Validates a row when an edit is committed, using the DOFinBankStatementTran bound to it.
        /// </summary>
        private void grid1_RowValidating(object sender, GridViewRowValidatingEventArgs e)
        {
            DOFinBankStatementTran BankStatment = e.Row.DataContext as DOFinBankStatementTran;

            // Lines with neither a positive credit nor a positive debit are accepted without
            // further checks.
            if (BankStatment.Credit <= 0 && BankStatment.Debit <= 0)
            {
                e.IsValid = true;
                return;
            }
            else
            {
                // Both checks run independently, so a line can report two errors. For example,
                // Debit 50, account 0 and tax group 3 gives one "Account" error and an invalid
                // row. When both IDs are positive, IsValid is left unchanged.
                if (BankStatment.TransactionGLAccountID <= 0)
                {
                    GridViewCellValidationResult result = new GridViewCellValidationResult();
                    result.PropertyName = "Account";
                    result.ErrorMessage = "The GL Account cannot be empty.";
                    e.ValidationResults.Add(result);
                    e.IsValid = false;
                }
                if (BankStatment.TaxGroupID <= 0)
                {
                    GridViewCellValidationResult result = new GridViewCellValidationResult();
                    result.PropertyName = "Tax";
                    result.ErrorMessage = "The tax group cannot be empty.";
                    e.ValidationResults.Add(result);
                    e.IsValid = false;
                }
            }
        }

        /// <summary>
        /// Committing the edit pushes pending cell values into the bound items and runs row
        /// validation.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.grid1.CommitEdit();
        }

        /// <summary>
        /// Handles the mediator message carrying a row index; the index must lie within
        /// grid1.Items.
        /// </summary>
        [MediatorMessageSink("Cashbook.BankStatementDetailNewLineFocus")]
        private void Cashbook_BankStatementDetailNewLineFocusMessageSink(int currentRowIndex)
        {
            // With items bound, the current cell is first moved to the first column of the given
            // row so that editing begins there; otherwise editing starts at whatever cell is
            // current.
            if (this.grid1.ItemsSource != null)
            {
                object cell = this.grid1.Items[currentRowIndex];
                Telerik.Windows.Controls.GridViewColumn column = this.grid1.Columns[0];
                GridViewCellInfo cellToBeSelected = new GridViewCellInfo(cell, column, this.grid1);
                this.grid1.CurrentCellInfo = cellToBeSelected;
                this.grid1.BeginEdit();
            }
            else
                this.grid1.BeginEdit();

        }
    }
}
