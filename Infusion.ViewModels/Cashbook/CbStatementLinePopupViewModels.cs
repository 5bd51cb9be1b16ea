/*
 * Three popups of the bank reconciliation each edit one bank statement line. Splitting cuts the
 * line into child parts through the owner's AddChildLineCommand. The detail editor edits any
 * number of parts as a list, checks them with the owner's IsParentValid and hangs them under the
 * line. Both then strip the line's own coding with ClearCoding. The funds transfer popup sets the
 * line's amount in this currency and its ForeignAmount in the other. Each popup works on the side,
 * credit or debit, that holds the larger figure, and closes through CloseActivePopUpCommand once
 * its Ok succeeds.
 */
namespace Infusion.ViewModels
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using Cinch;
    using Infusion.DataObjects.Financials;

    /// <summary>Splits a statement line in two: an amount to one account and the rest left to code.</summary>
    public class CbSplitStatementLineViewModel : InfViewModelBase
    {
        /// <summary>
        /// The bank reconciliation that owns the line. It supplies the GL accounts, adds the parts,
        /// and is told about each part once its account and amounts are set.
        /// </summary>
        private readonly CbBankRecViewModel owner;

        public CbSplitStatementLineViewModel(CbBankRecViewModel owner, DOFinBankStatementTran line)
        {
            this.owner = owner;
            Line = line;
            DisplayName = "Split statement line";
            // A statement line carries its amount on one side, so the larger of Credit and Debit
            // is taken: a credit of 250 and a debit of 0 give 250.
            LineAmount = line.Credit > line.Debit ? line.Credit : line.Debit;
            // The first part starts as the whole line; left unchanged it becomes one part with no
            // remainder.
            SplitAmount = LineAmount;
            AccountCode = line.AccountCode;
            OkCommand = new SimpleCommand<object, object>(x => Split());
        }

        public DOFinBankStatementTran Line { get; private set; }

        /// <summary>The line's amount, on its side.</summary>
        public double LineAmount { get; private set; }

        /// <summary>The amount of the first part.</summary>
        public double SplitAmount { get; set; }

        /// <summary>The account code of the first part.</summary>
        public string AccountCode { get; set; }

        public IList<DOFinGLAccount> GLAccounts
        {
            get { return owner.GLAccounts; }
        }

        public SimpleCommand<object, object> OkCommand { get; private set; }

        private void Split()
        {
            // The 0.005 allowance admits rounding noise below half a cent: with LineAmount 100, a
            // split of 100.004 passes and 100.01 is refused.
            if (SplitAmount <= 0 || SplitAmount > LineAmount + 0.005)
            {
                _messageBoxService.ShowInformation(string.Format("The amount split off must be more than zero and no more than {0:N2}.", LineAmount));
                return;
            }

            bool creditSide = Line.Credit > Line.Debit;
            // There are two amounts, the split and the remainder, and any not above 0.005 is
            // dropped. Splitting 40 off 100 gives parts of 40 and 60, while splitting all 100
            // gives a single part of 100.
            foreach (double amount in new[] { SplitAmount, LineAmount - SplitAmount }.Where(x => x > 0.005))
            {
                // AddChildLineCommand is run without an argument, and the part it made is then
                // taken as the last of Line.Children.
                owner.AddChildLineCommand.Execute(null);
                DOFinBankStatementTran part = Line.Children.Last();
                part.Debit = creditSide ? 0 : amount;
                part.Credit = creditSide ? amount : 0;
                // The chosen account goes only to a part that is the line's sole child after it is
                // added; the other part is left without an account for coding later.
                part.AccountCode = Line.Children.Count == 1 ? AccountCode : null;
                // Runs for each part after its amount and account are set, so the owner works from
                // the final values.
                owner.StatementLineTransactionAccountChanged(part);
            }

            // Coding is cleared only after the parts are added, so GetTheTaxComponent is called on
            // a line that already has them.
            ClearCoding(owner, Line);
            CloseActivePopUpCommand.Execute(true);
        }

        /// <summary>A split line is coded by its parts: its own account and tax group go, its tax is theirs.</summary>
        internal static void ClearCoding(CbBankRecViewModel owner, DOFinBankStatementTran line)
        {
            // The account object, its ID and its code are cleared together so none of them still
            // refers to the old account; 0 is used here as no account and no tax group.
            line.TransactionGLAccount = null;
            line.TransactionGLAccountID = 0;
            line.AccountCode = null;
            line.TaxGroupID = 0;
            line.TaxAmount = owner.GetTheTaxComponent(line);
        }
    }

    /// <summary>Edits the parts of a statement line as a list of detail lines that must add up to it.</summary>
    public class CbStatementLineDetailViewModel : InfViewModelBase
    {
        private readonly CbBankRecViewModel owner;
        /// <summary>
        /// Fixed once from the line at construction; every amount in this popup is read and written
        /// on this side.
        /// </summary>
        private readonly bool creditSide;
        private double total;

        public CbStatementLineDetailViewModel(CbBankRecViewModel owner, DOFinBankStatementTran line)
        {
            this.owner = owner;
            Line = line;
            DisplayName = "Statement line detail";
            creditSide = line.Credit > line.Debit;
            LineAmount = creditSide ? line.Credit : line.Debit;
            Lines = new ObservableCollection<DOFinBankStatementTran>();
            // Adding or removing detail lines refreshes Total; edits to an existing line's amounts
            // reach it through OnDetailLineChanged instead.
            Lines.CollectionChanged += (s, e) => RefreshTotal();
            // A line with parts shows Copy() results of its children. A line without parts gets
            // one detail line carrying its whole coding and amount, so Remaining starts at zero.
            // Line.Children itself is only assigned in Ok.
            foreach (DOFinBankStatementTran part in line.HasChildren ? line.Children.Select(x => x.Copy()) : new[] { WholeLine(line) })
            {
                AddDetailLine(part);
            }

            NewLineCommand = new SimpleCommand<object, object>(x => NewLine());
            OkCommand = new SimpleCommand<object, object>(x => Ok());
        }

        public DOFinBankStatementTran Line { get; private set; }

        public double LineAmount { get; private set; }

        public ObservableCollection<DOFinBankStatementTran> Lines { get; private set; }

        public IList<DOFinGLAccount> GLAccounts
        {
            get { return owner.GLAccounts; }
        }

        public IList<DOFinTaxGroup> TaxGroups
        {
            get { return owner.TaxGroups; }
        }

        /// <summary>What the detail lines add up to, on the line's side.</summary>
        public double Total
        {
            get { return total; }
            private set
            {
                total = value;
                NotifyPropertyChanged("Total");
                NotifyPropertyChanged("Remaining");
            }
        }

        public double Remaining
        {
            // Goes negative when the parts add up to more than the line: LineAmount 100 and Total
            // 120 give -20.
            get { return LineAmount - Total; }
        }

        /// <summary>Adds a detail line with the amount still to code, and puts it into edit.</summary>
        public SimpleCommand<object, object> NewLineCommand { get; private set; }

        public SimpleCommand<object, object> OkCommand { get; private set; }

        private DOFinBankStatementTran WholeLine(DOFinBankStatementTran line)
        {
            // CreateChildLine is given the parent line; the coding, tax and both amounts are then
            // copied across from it.
            DOFinBankStatementTran part = owner.CreateChildLine(line);
            part.TransactionGLAccountID = line.TransactionGLAccountID;
            part.TransactionGLAccount = line.TransactionGLAccount;
            part.AccountCode = line.AccountCode;
            part.TaxGroupID = line.TaxGroupID;
            part.TaxAmount = line.TaxAmount;
            part.Debit = line.Debit;
            part.Credit = line.Credit;
            return part;
        }

        private void AddDetailLine(DOFinBankStatementTran part)
        {
            // The handler is hooked here and unhooked in Ok, so edits to each part update its tax
            // and the Total while the popup is open.
            part.PropertyChanged += OnDetailLineChanged;
            Lines.Add(part);
        }

        private void NewLine()
        {
            DOFinBankStatementTran part = owner.CreateChildLine(Line);
            // A new line gets what is left, floored at zero: LineAmount 100 with Total 70 gives
            // 30, while a Total of 120 gives 0. The other side stays 0.
            part.Debit = creditSide ? 0 : System.Math.Max(Remaining, 0);
            part.Credit = creditSide ? System.Math.Max(Remaining, 0) : 0;
            AddDetailLine(part);
            // The message carries the new line's position in Lines.
            Mediator.Instance.NotifyColleagues("Cashbook.BankStatementDetailNewLineFocus", Lines.IndexOf(part));
        }

        private void OnDetailLineChanged(object sender, PropertyChangedEventArgs e)
        {
            var part = (DOFinBankStatementTran)sender;
            // An account change is passed to the owner. A change of amount or tax group recomputes
            // the part's tax and then the total.
            if (e.PropertyName == "AccountCode")
            {
                owner.StatementLineTransactionAccountChanged(part);
            }
            else if (e.PropertyName == "Debit" || e.PropertyName == "Credit" || e.PropertyName == "TaxGroupID")
            {
                part.TaxAmount = owner.GetTheTaxComponent(part);
                RefreshTotal();
            }
        }

        private void RefreshTotal()
        {
            // Only the line's side is summed, so an amount typed on the other side does not count.
            // Rounding to cents keeps Remaining free of float noise.
            Total = System.Math.Round(Lines.Sum(x => creditSide ? x.Credit : x.Debit), 2);
        }

        private void Ok()
        {
            // Blank detail lines are dropped before checking and saving.
            List<DOFinBankStatementTran> parts = Lines.Where(x => !CbBankRecViewModel.IsBlank(x)).ToList();
            // IsParentValid is given the result of Line.Copy() with the kept parts as its
            // Children; Line's own Children are assigned only once the check passes.
            DOFinBankStatementTran check = Line.Copy();
            check.Children = new ObservableCollection<DOFinBankStatementTran>(parts);
            bool childrenComplete, childrenBalance;
            // With no parts left, the check is skipped and the line ends up with no children.
            // Otherwise childrenComplete picks the message: missing coding first, else totals that
            // disagree.
            if (parts.Count > 0 && !owner.IsParentValid(check, out childrenComplete, out childrenBalance))
            {
                _messageBoxService.ShowInformation(!childrenComplete
                    ? string.Format("Each detail line needs a GL account, a tax group and a {0} amount.", creditSide ? "credit" : "debit")
                    : string.Format("The detail lines add up to {0:N2}; they must add up to {1:N2}.", Total, LineAmount));
                return;
            }

            // Every detail line is unhooked, blank ones included, so later changes to them no
            // longer run this popup's handler.
            foreach (DOFinBankStatementTran part in Lines)
            {
                part.PropertyChanged -= OnDetailLineChanged;
            }

            // An empty result becomes null rather than an empty collection, in step with
            // HasChildren being false.
            Line.Children = parts.Count == 0 ? null : new ObservableCollection<DOFinBankStatementTran>(parts);
            Line.HasChildren = parts.Count > 0;
            Line.IsValid = true;
            if (Line.HasChildren)
            {
                // Only a line that now has parts loses its own coding.
                CbSplitStatementLineViewModel.ClearCoding(owner, Line);
            }

            CloseActivePopUpCommand.Execute(true);
        }
    }

    /// <summary>A funds transfer to or from a bank account in another currency: its amount in each currency.</summary>
    public class CbBankRecFundsTransferViewModel : InfViewModelBase
    {
        private readonly DOFinBankStatementTran line;
        private double amount;
        private double foreignAmount;

        public CbBankRecFundsTransferViewModel(DOFinBankAccount bankAccount, DOFinBankAccount otherBankAccount, DOFinBankStatementTran line)
        {
            BankAccount = bankAccount;
            OtherBankAccount = otherBankAccount;
            this.line = line;
            DisplayName = "Funds transfer";
            // Starts from the line's amount on its side and its recorded ForeignAmount.
            amount = line.Credit > line.Debit ? line.Credit : line.Debit;
            foreignAmount = line.ForeignAmount;
            OkCommand = new SimpleCommand<object, object>(x => Ok());
        }

        public DOFinBankAccount BankAccount { get; private set; }

        public DOFinBankAccount OtherBankAccount { get; private set; }

        /// <summary>The amount in this bank account's currency.</summary>
        public double Amount
        {
            get { return amount; }
            set
            {
                amount = value;
                NotifyPropertyChanged("Amount");
                // ExchangeRate is derived from both amounts, so each setter announces it too.
                NotifyPropertyChanged("ExchangeRate");
            }
        }

        /// <summary>The amount in the other bank account's currency.</summary>
        public double ForeignAmount
        {
            get { return foreignAmount; }
            set
            {
                foreignAmount = value;
                NotifyPropertyChanged("ForeignAmount");
                NotifyPropertyChanged("ExchangeRate");
            }
        }

        /// <summary>Units of the other currency to one of this one.</summary>
        public double ExchangeRate
        {
            // An Amount of 0 yields 0 rather than dividing by zero. Otherwise, ForeignAmount
            // 65.4321 over Amount 100 rounds to 0.6543.
            get { return Amount == 0 ? 0 : System.Math.Round(ForeignAmount / Amount, 4); }
        }

        public SimpleCommand<object, object> OkCommand { get; private set; }

        private void Ok()
        {
            // Zero or negative in either currency is refused and the line is left unchanged.
            if (Amount <= 0 || ForeignAmount <= 0)
            {
                _messageBoxService.ShowInformation("Both amounts of the transfer must be more than zero.");
                return;
            }

            // The amount goes to the side the line already uses; with Credit and Debit equal it
            // goes to Debit.
            if (line.Credit > line.Debit)
            {
                line.Credit = Amount;
            }
            else
            {
                line.Debit = Amount;
            }

            line.ForeignAmount = ForeignAmount;
            CloseActivePopUpCommand.Execute(true);
        }
    }
}
