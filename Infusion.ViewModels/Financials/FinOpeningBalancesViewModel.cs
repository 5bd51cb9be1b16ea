namespace Infusion.ViewModels
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Cinch;
    using Infusion.CommonUtilities.Exceptions;
    using Infusion.DataObjects.Financials;
    using Infusion.DataObjects.GridResults.Financials;

    /// <summary>
    /// Opening balances entry: the accounts with their balance at the opening date and a new
    /// balance to enter; each change adjusts the account's line of the opening journal, and saving
    /// posts that journal.
    /// </summary>
    public abstract class FinOpeningBalancesViewModel : InfViewModelBase
    {
        private readonly bool conversion;
        private ObservableCollection<DOFinAccountGLResult> accounts;
        private bool saveEnabled;

        protected FinOpeningBalancesViewModel(bool conversion)
        {
            this.conversion = conversion;
            JournalLines = new ObservableCollection<DOFinJournal>();
            SaveCommand = new SimpleCommand<object, object>(x => Save());
            Load();
        }

        public ObservableCollection<DOFinAccountGLResult> Accounts
        {
            get { return accounts; }
            private set
            {
                accounts = value;
                NotifyPropertyChanged("Accounts");
            }
        }

        /// <summary>The opening journal so far: one line per account whose balance changes.</summary>
        public ObservableCollection<DOFinJournal> JournalLines { get; private set; }

        public bool SaveEnabled
        {
            get { return saveEnabled; }
            set
            {
                saveEnabled = value;
                NotifyPropertyChanged("SaveEnabled");
            }
        }

        public SimpleCommand<object, object> SaveCommand { get; private set; }

        /// <summary>
        /// Moves the account's journal line by the change from oldBalance to newBalance, so that the
        /// line takes the account from its balance at the opening date to its new balance. A
        /// balance back where it was leaves no line.
        /// </summary>
        protected void AdjustJournal(DOFinAccountGLResult account, double newBalance, double oldBalance)
        {
            DOFinJournal line = JournalLines.FirstOrDefault(x => x.AccountID == account.AccountID);
            if (line == null)
            {
                line = new DOFinJournal { Sequence = JournalLines.Count + 1, AccountID = account.AccountID, Notes = account.AccountCode + " " + account.AccountName };
                JournalLines.Add(line);
            }

            double movement = Math.Round(line.Debit.GetValueOrDefault() - line.Credit.GetValueOrDefault() + newBalance - oldBalance, 2);
            line.SetAmount(movement);
            if (movement == 0)
            {
                JournalLines.Remove(line);
            }
        }

        private void Load()
        {
            Accounts = new ObservableCollection<DOFinAccountGLResult>(Server.GetOpeningBalances(conversion));
            JournalLines.Clear();
            SaveEnabled = false;
        }

        private void Save()
        {
            try
            {
                string reference = Server.PostOpeningBalances(conversion, JournalLines.ToList());
                _messageBoxService.ShowInformation(string.Format("The opening balances have been posted in journal {0}.", reference));
            }
            catch (ValidationException ex)
            {
                _messageBoxService.ShowError(ex.Message);
                return;
            }

            Load();
        }
    }
}
