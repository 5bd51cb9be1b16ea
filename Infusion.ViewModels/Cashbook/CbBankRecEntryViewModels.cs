namespace Infusion.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Cinch;
    using Infusion.DataObjects.Financials;
    using MEFedMVVM.ViewModelLocator;

    /// <summary>
    /// A bank receipt or payment being entered: a payee, a date and the lines it is coded to, each
    /// one a statement line of the bank account once it is saved.
    /// </summary>
    public abstract class CbBankRecEntryViewModel : CbBankRecViewModel
    {
        private string payee;
        private DateTime transactionDate = DateTime.Today;
        private double total;
        private decimal taxTotal;

        protected CbBankRecEntryViewModel()
        {
            Payees = Server.GetPayees();
            CellEditEndedCommand = new SimpleCommand<object, object>(x => CellEditEnded());
        }

        public IList<string> Payees { get; private set; }

        public string Payee
        {
            get { return payee; }
            set
            {
                payee = value;
                NotifyPropertyChanged("Payee");
            }
        }

        public DateTime TransactionDate
        {
            get { return transactionDate; }
            set
            {
                transactionDate = value;
                NotifyPropertyChanged("TransactionDate");
            }
        }

        /// <summary>The amount received or paid, tax included.</summary>
        public double Total
        {
            get { return total; }
            private set
            {
                total = value;
                NotifyPropertyChanged("Total");
            }
        }

        public decimal TaxTotal
        {
            get { return taxTotal; }
            private set
            {
                taxTotal = value;
                NotifyPropertyChanged("TaxTotal");
            }
        }

        /// <summary>Set for a new entry: the first edit of an account goes to the payee box instead.</summary>
        public bool FocusOnPayeeTextBox { get; set; }

        /// <summary>After a cell edit: a complete last line gets a new line after it, put into edit.</summary>
        public SimpleCommand<object, object> CellEditEndedCommand { get; private set; }

        /// <summary>Payments are money out (credits); receipts money in (debits).</summary>
        protected abstract bool IsPayment { get; }

        /// <summary>The account entered becomes the line's GL account, with its default tax group and tax.</summary>
        public void UpdateTran(DOFinBankStatementTran tran)
        {
            StatementLineTransactionAccountChanged(tran);
        }

        /// <summary>Works out each line's tax and adds the lines up into the total and its tax.</summary>
        public void RefreshBalance()
        {
            foreach (DOFinBankStatementTran line in StatementLinesSource)
            {
                line.TaxAmount = GetTheTaxComponent(line);
            }

            int sign = IsPayment ? -1 : 1;
            Total = Math.Round(StatementLinesSource.Sum(x => sign * (x.Debit - x.Credit)), 2);
            TaxTotal = StatementLinesSource.Sum(x => Math.Sign(sign * (x.Debit - x.Credit)) * x.TaxAmount);
        }

        /// <summary>A new entry has one blank line; the bank account's own lines are not shown.</summary>
        protected override void LoadStatementLines()
        {
            if (StatementLinesSource == null)
            {
                NewEntry();
            }
        }

        /// <summary>Saves the entry's lines as the bank account's statement lines and starts a new entry.</summary>
        protected override void Save()
        {
            List<DOFinBankStatementTran> lines = StatementLinesSource
                .Where(x => !IsBlank(x) || x.HasChildren)
                .ToList();
            string what = IsPayment ? "payment" : "receipt";
            if (lines.Count == 0 || lines.Any(x => !IsComplete(x)))
            {
                _messageBoxService.ShowInformation("Each line needs a GL account, a tax group and an amount; a split line's parts must add up to it.");
                return;
            }

            foreach (DOFinBankStatementTran line in lines.Concat(lines.Where(x => x.Children != null).SelectMany(x => x.Children)))
            {
                line.TransactionDate = TransactionDate;
                line.Payee = Payee;
            }

            if (DoLockOutDateCheck(lines[0], false))
            {
                return;
            }

            RemoveBlankChildren(lines);
            Server.SaveBankStatementLines(BankAccount.BankAccountID, lines, new int[0]);
            _messageBoxService.ShowInformation(string.Format("The {0} of {1:N2} on {2} is saved.", what, Total, BankAccount.BankAccountName));
            NewEntry();
        }

        private void NewEntry()
        {
            Payee = null;
            SetLoadedLines(new List<DOFinBankStatementTran>());
            StatementLinesSource.Add(CreateLine(TransactionDate));
            SelectedStatementLine = StatementLinesSource[0];
            RefreshBalance();
            FocusOnPayeeTextBox = true;
        }

        private void CellEditEnded()
        {
            DOFinBankStatementTran last = StatementLinesSource.LastOrDefault();
            if (last != null && IsComplete(last))
            {
                AddLine(CreateLine(TransactionDate));
            }
        }

        private bool IsComplete(DOFinBankStatementTran line)
        {
            bool childrenComplete, childrenBalance;
            return line.HasChildren ? IsParentValid(line, out childrenComplete, out childrenBalance) : IsCoded(line);
        }
    }

    /// <summary>A bank receipt: money in.</summary>
    [ExportViewModel("CbBankRecReceiptViewModel")]
    public class CbBankRecReceiptViewModel : CbBankRecEntryViewModel
    {
        public CbBankRecReceiptViewModel()
        {
            DisplayName = "Bank receipt";
        }

        protected override bool IsPayment
        {
            get { return false; }
        }
    }

    /// <summary>A bank payment: money out.</summary>
    [ExportViewModel("CbBankRecPaymentViewModel")]
    public class CbBankRecPaymentViewModel : CbBankRecEntryViewModel
    {
        public CbBankRecPaymentViewModel()
        {
            DisplayName = "Bank payment";
        }

        protected override bool IsPayment
        {
            get { return true; }
        }
    }
}
