namespace Infusion.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.Linq;
    using System.Threading.Tasks;
    using Cinch;
    using Infusion.DataObjects.Financials;
    using MEFedMVVM.ViewModelLocator;

    /// <summary>
    /// Bank reconciliation: a bank account's statement lines up to the "Show Transactions to" date,
    /// coded, split and ticked as reconciled, with the closing balance that the ticks give.
    /// </summary>
    [ExportViewModel("CbBankRecViewModel")]
    public class CbBankRecViewModel : InfViewModelBase
    {
        /// <summary>The icon of a posted line, which may not be edited.</summary>
        private const string PostedImage = "pack://application:,,,/Infusion.SyneLin;component/Resources/Images/Cashbook/Posted.png";

        private readonly List<int> deletedLineIDs = new List<int>();
        private List<DOFinBankStatementTran> loadedLines = new List<DOFinBankStatementTran>();
        private DOFinBankAccountResult selectedBankAccount;
        private DateTime endDate = DateTime.Today;
        private bool showAll;
        private string searchText;
        private ObservableCollection<DOFinBankStatementTran> statementLinesSource;
        private DOFinBankStatementTran selectedStatementLine;
        private double closingBalance;
        private bool showQuantityColumns;
        private int nextNewLineID = -1;

        public CbBankRecViewModel()
        {
            DisplayName = "Bank reconciliation";
            GLAccounts = Server.GetGLAccounts();
            TaxGroups = Server.GetTaxGroups();
            BankAccounts = Server.GetBankAccounts();
            NewLineCommand = new SimpleCommand<object, object>(x => NewLine());
            AddChildLineCommand = new SimpleCommand<object, object>(x => AddChildLine());
            SplitLineCommand = new SimpleCommand<object, object>(x => SplitLine());
            StatementLineDetailCommand = new SimpleCommand<object, object>(x => EditStatementLineDetail());
            EditFundsTransferCommand = new SimpleCommand<object, object>(x => EditFundsTransfer());
            SaveCommand = new SimpleCommand<object, object>(x => Save());
            SelectedBankAccount = BankAccounts.FirstOrDefault();
        }

        public IList<DOFinBankAccountResult> BankAccounts { get; private set; }

        public IList<DOFinGLAccount> GLAccounts { get; private set; }

        public IList<DOFinTaxGroup> TaxGroups { get; private set; }

        /// <summary>The bank account worked on; choosing another loads its lines.</summary>
        public DOFinBankAccountResult SelectedBankAccount
        {
            get { return selectedBankAccount; }
            set
            {
                selectedBankAccount = value;
                NotifyPropertyChanged("SelectedBankAccount");
                LoadStatementLines();
            }
        }

        /// <summary>The "Show Transactions to" date: lines dated after it are not shown.</summary>
        public DateTime EndDate
        {
            get { return endDate; }
            set
            {
                endDate = value;
                NotifyPropertyChanged("EndDate");
                LoadStatementLines();
            }
        }

        /// <summary>Shows every line whatever its date.</summary>
        public bool ShowAll
        {
            get { return showAll; }
            set
            {
                showAll = value;
                NotifyPropertyChanged("ShowAll");
                LoadStatementLines();
            }
        }

        /// <summary>Shows only the lines whose payee or account code contain it.</summary>
        public string SearchText
        {
            get { return searchText; }
            set
            {
                searchText = value;
                NotifyPropertyChanged("SearchText");
                ShowLines(loadedLines);
            }
        }

        public ObservableCollection<DOFinBankStatementTran> StatementLinesSource
        {
            get { return statementLinesSource; }
            private set
            {
                statementLinesSource = value;
                NotifyPropertyChanged("StatementLinesSource");
            }
        }

        public DOFinBankStatementTran SelectedStatementLine
        {
            get { return selectedStatementLine; }
            set
            {
                selectedStatementLine = value;
                NotifyPropertyChanged("SelectedStatementLine");
            }
        }

        /// <summary>The opening balance with the reconciled lines added (money in) and taken off (money out).</summary>
        public double ClosingBalance
        {
            get { return closingBalance; }
            private set
            {
                closingBalance = value;
                NotifyPropertyChanged("ClosingBalance");
            }
        }

        public bool ShowQuantityColumns
        {
            get { return showQuantityColumns; }
            private set
            {
                showQuantityColumns = value;
                NotifyPropertyChanged("ShowQuantityColumns");
            }
        }

        /// <summary>Adds a blank line at the end and puts it into edit.</summary>
        public SimpleCommand<object, object> NewLineCommand { get; private set; }

        /// <summary>Adds a blank part to the selected line.</summary>
        public SimpleCommand<object, object> AddChildLineCommand { get; private set; }

        /// <summary>Splits the selected line in the split dialog.</summary>
        public SimpleCommand<object, object> SplitLineCommand { get; private set; }

        /// <summary>Edits the selected line's parts in the statement line detail dialog.</summary>
        public SimpleCommand<object, object> StatementLineDetailCommand { get; private set; }

        /// <summary>Edits the selected funds transfer's amounts in the funds transfer dialog.</summary>
        public SimpleCommand<object, object> EditFundsTransferCommand { get; private set; }

        public SimpleCommand<object, object> SaveCommand { get; private set; }

        protected DOFinBankAccount BankAccount
        {
            get { return SelectedBankAccount == null ? null : SelectedBankAccount.BankAccount; }
        }

        /// <summary>Works out the closing balance in the background and shows it.</summary>
        public Task CalculateStatementClosingBalanceAsync(double openingBalance)
        {
            List<double> reconciled = loadedLines.Where(x => x.IsReconciled).Select(x => x.Debit - x.Credit).ToList();
            return Task.Run(() => ClosingBalance = Math.Round(openingBalance + reconciled.Sum(), 2));
        }

        /// <summary>The account typed or chosen becomes the line's GL account, with its default tax group.</summary>
        public void StatementLineTransactionAccountChanged(DOFinBankStatementTran tran)
        {
            string code = (tran.AccountCode ?? string.Empty).Trim();
            DOFinGLAccount account = GLAccounts.FirstOrDefault(x => string.Equals(x.AccountCode, code, StringComparison.OrdinalIgnoreCase));
            if (account == null && code.Length > 0)
            {
                _messageBoxService.ShowInformation(string.Format("There is no GL account with the code '{0}'.", code));
                account = tran.TransactionGLAccount;
            }

            tran.TransactionGLAccount = account;
            tran.TransactionGLAccountID = account == null ? 0 : account.AccountID;
            tran.AccountCode = account == null ? null : account.AccountCode;
            tran.TaxGroupID = account == null ? 0 : account.DefaultTaxGroupID;
            tran.TaxAmount = GetTheTaxComponent(tran);
        }

        /// <summary>A split line's parts take its new date.</summary>
        public void StatementLineTransactionDateChanged(DOFinBankStatementTran tran)
        {
            foreach (DOFinBankStatementTran child in tran.Children ?? Enumerable.Empty<DOFinBankStatementTran>())
            {
                child.TransactionDate = tran.TransactionDate;
            }
        }

        /// <summary>True when the line's date falls in the period closed to entries; tells the user unless silent.</summary>
        public bool DoLockOutDateCheck(DOFinBankStatementTran tran, bool silent)
        {
            DateTime from, to;
            if (!Server.IsInLockOutPeriod(tran.TransactionDate, out from, out to))
            {
                return false;
            }

            if (!silent)
            {
                _messageBoxService.ShowInformation(string.Format(
                    "The date {0:d} falls in the period closed to entries, {1:d} to {2:d}.", tran.TransactionDate, from, to));
            }

            return true;
        }

        /// <summary>The date for a line whose date is empty or too late: the latest date of the other lines shown, else EndDate.</summary>
        public DateTime GetNextStatementLineDate()
        {
            return StatementLinesSource
                .Where(x => x != SelectedStatementLine && (ShowAll || x.TransactionDate <= EndDate))
                .Select(x => (DateTime?)x.TransactionDate)
                .Max() ?? EndDate;
        }

        /// <summary>Whether the line is a transfer to or from a bank account in another currency.</summary>
        public bool IsTransactionLineForeignFundsTransfer(DOFinBankStatementTran tran)
        {
            DOFinBankAccountResult other = BankAccounts.FirstOrDefault(x => x.BankAccount.BankAccountID == tran.TransferBankAccountID);
            return other != null && BankAccount != null && other.BankAccount.CurrencyCode != BankAccount.CurrencyCode;
        }

        /// <summary>
        /// Whether a split line's parts balance it: each part that is not blank has an account, a
        /// tax group and one amount, on the line's side (childrenComplete), and they add up to
        /// the line's amount (childrenBalance). The result is kept in the line's IsValid.
        /// </summary>
        public bool IsParentValid(DOFinBankStatementTran parent, out bool childrenComplete, out bool childrenBalance)
        {
            bool creditSide = parent.Credit > parent.Debit;
            List<DOFinBankStatementTran> parts = (parent.Children ?? Enumerable.Empty<DOFinBankStatementTran>())
                .Where(x => !IsBlank(x))
                .ToList();
            childrenComplete = parts.All(x => IsCoded(x) && (creditSide ? x.Credit > 0 : x.Debit > 0));
            double total = parts.Sum(x => creditSide ? x.Credit : x.Debit);
            childrenBalance = parts.Count > 0 && Math.Abs(total - (creditSide ? parent.Credit : parent.Debit)) < 0.005;
            parent.IsValid = childrenComplete && childrenBalance;
            return parent.IsValid;
        }

        /// <summary>The tax in the line's amount at its tax group's rate; for a split line, its parts' tax.</summary>
        public decimal GetTheTaxComponent(DOFinBankStatementTran tran)
        {
            if (tran.HasChildren && tran.Children != null)
            {
                return tran.Children.Sum(x => GetTheTaxComponent(x));
            }

            DOFinTaxGroup taxGroup = TaxGroups.FirstOrDefault(x => x.TaxGroupID == tran.TaxGroupID);
            if (taxGroup == null)
            {
                return 0;
            }

            decimal amount = (decimal)Math.Abs(tran.Debit - tran.Credit);
            return Math.Round(amount * taxGroup.Rate / (100 + taxGroup.Rate), 2, MidpointRounding.AwayFromZero);
        }

        /// <summary>Whether the line has nothing on it yet: no account and no amount.</summary>
        internal static bool IsBlank(DOFinBankStatementTran line)
        {
            return line.TransactionGLAccountID <= 0 && line.Debit == 0 && line.Credit == 0;
        }

        /// <summary>Drops the blank parts that the view keeps on split lines for entry, before they are saved.</summary>
        protected static void RemoveBlankChildren(IEnumerable<DOFinBankStatementTran> lines)
        {
            foreach (DOFinBankStatementTran line in lines.Where(x => x.Children != null))
            {
                foreach (DOFinBankStatementTran blank in line.Children.Where(IsBlank).ToList())
                {
                    line.Children.Remove(blank);
                }
            }
        }

        /// <summary>Whether the line has an account, a tax group and one amount, more than zero.</summary>
        protected static bool IsCoded(DOFinBankStatementTran line)
        {
            return line.TransactionGLAccountID > 0 && line.TaxGroupID > 0
                && (line.Debit > 0 && line.Credit == 0 || line.Credit > 0 && line.Debit == 0);
        }

        /// <summary>Loads the selected bank account's lines dated up to EndDate (all with ShowAll).</summary>
        protected virtual void LoadStatementLines()
        {
            SetLoadedLines(BankAccount == null
                ? new List<DOFinBankStatementTran>()
                : Server.GetBankStatementLines(BankAccount.BankAccountID, ShowAll ? (DateTime?)null : EndDate).ToList());
            if (BankAccount != null)
            {
                CalculateStatementClosingBalanceAsync(BankAccount.OpeningBankRecBal).Wait();
            }
        }

        /// <summary>Makes the lines the ones worked on, with nothing deleted yet, and shows them.</summary>
        protected void SetLoadedLines(List<DOFinBankStatementTran> lines)
        {
            deletedLineIDs.Clear();
            loadedLines = lines;
            foreach (DOFinBankStatementTran line in loadedLines)
            {
                line.ImageForIsEditable = line.IsPosted ? PostedImage : null;
            }

            ShowLines(loadedLines);
        }

        /// <summary>Shows the lines (those the search text matches) in StatementLinesSource.</summary>
        private void ShowLines(IEnumerable<DOFinBankStatementTran> lines)
        {
            string text = (SearchText ?? string.Empty).Trim();
            var source = new ObservableCollection<DOFinBankStatementTran>(lines.Where(x => text.Length == 0
                || (x.Payee ?? string.Empty).IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0
                || (x.AccountCode ?? string.Empty).IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0));
            source.CollectionChanged += OnStatementLinesChanged;
            StatementLinesSource = source;
        }

        /// <summary>A new blank line of the selected bank account, with an id of its own until it is saved.</summary>
        protected DOFinBankStatementTran CreateLine(DateTime date)
        {
            return new DOFinBankStatementTran
            {
                BankStatementTranID = nextNewLineID--,
                BankAccountID = BankAccount == null ? 0 : BankAccount.BankAccountID,
                TransactionDate = date
            };
        }

        /// <summary>A new blank part of the split line, on its date and for its payee.</summary>
        internal DOFinBankStatementTran CreateChildLine(DOFinBankStatementTran parent)
        {
            DOFinBankStatementTran child = CreateLine(parent.TransactionDate);
            child.ParentStatementTranID = parent.BankStatementTranID;
            child.Payee = parent.Payee;
            return child;
        }

        /// <summary>Adds the line at the end, selects it and asks the view to put it into edit.</summary>
        protected void AddLine(DOFinBankStatementTran line)
        {
            StatementLinesSource.Add(line);
            SelectedStatementLine = line;
            Mediator.Instance.NotifyColleagues("Cashbook.BankStatementNewLineFocus", StatementLinesSource.IndexOf(line));
        }

        private void NewLine()
        {
            SelectedStatementLine = null;
            AddLine(CreateLine(GetNextStatementLineDate()));
        }

        private void AddChildLine()
        {
            DOFinBankStatementTran parent = SelectedStatementLine;
            if (parent == null || parent.IsPosted)
            {
                return;
            }

            if (parent.Children == null)
            {
                parent.Children = new ObservableCollection<DOFinBankStatementTran>();
            }

            parent.Children.Add(CreateChildLine(parent));
            parent.HasChildren = true;
        }

        private void SplitLine()
        {
            DOFinBankStatementTran line = SelectedStatementLine;
            if (line == null || line.IsPosted || line.HasChildren)
            {
                return;
            }

            _uiVisualizerService.ShowDialog("Cashbook.SplitStatementLineView", new CbSplitStatementLineViewModel(this, line));
            if (line.HasChildren)
            {
                Mediator.Instance.NotifyColleagues("Cashbook.ChildStatementLineFocus", StatementLinesSource.IndexOf(line));
            }
        }

        private void EditStatementLineDetail()
        {
            DOFinBankStatementTran line = SelectedStatementLine;
            if (line != null && !line.IsPosted)
            {
                _uiVisualizerService.ShowDialog("Cashbook.StatementLineDetailView", new CbStatementLineDetailViewModel(this, line));
            }
        }

        private void EditFundsTransfer()
        {
            DOFinBankStatementTran line = SelectedStatementLine;
            if (line == null || line.IsPosted || !IsTransactionLineForeignFundsTransfer(line))
            {
                return;
            }

            DOFinBankAccount other = BankAccounts.First(x => x.BankAccount.BankAccountID == line.TransferBankAccountID).BankAccount;
            if (_uiVisualizerService.ShowDialog("Cashbook.BankRecFundsTransferView", new CbBankRecFundsTransferViewModel(BankAccount, other, line)) == true)
            {
                CalculateStatementClosingBalanceAsync(BankAccount.OpeningBankRecBal);
            }
        }

        protected virtual void Save()
        {
            if (BankAccount == null)
            {
                return;
            }

            DOFinBankStatementTran lockedOut = loadedLines.FirstOrDefault(x => !x.IsPosted && DoLockOutDateCheck(x, true));
            if (lockedOut != null)
            {
                DoLockOutDateCheck(lockedOut, false);
                return;
            }

            RemoveBlankChildren(loadedLines);
            Server.SaveBankStatementLines(BankAccount.BankAccountID, loadedLines, deletedLineIDs.ToList());
            LoadStatementLines();
        }

        private void OnStatementLinesChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            foreach (DOFinBankStatementTran line in e.NewItems ?? new DOFinBankStatementTran[0])
            {
                loadedLines.Add(line);
            }

            foreach (DOFinBankStatementTran line in e.OldItems ?? new DOFinBankStatementTran[0])
            {
                loadedLines.Remove(line);
                if (line.BankStatementTranID > 0)
                {
                    deletedLineIDs.Add(line.BankStatementTranID);
                }
            }
        }

        /// <summary>Checks a split line's parts for the view, which reads IsValid straight after.</summary>
        [MediatorMessageSink("Cashbook.InsertValidatedBankRecTransLine")]
        private void InsertValidatedBankRecTransLine(DOFinBankStatementTran tran)
        {
            bool childrenComplete, childrenBalance;
            tran.IsValid = !tran.HasChildren || IsParentValid(tran, out childrenComplete, out childrenBalance);
        }

        [MediatorMessageSink("Cashbook.ShowHideQuantityColumns")]
        private void ShowHideQuantityColumns(bool show)
        {
            ShowQuantityColumns = show;
        }
    }
}
