/*
 * Keeps the batch's lines in an observable collection whose changes rerun RecalculateVariance, so
 * TotalDebit, TotalCredit and Variance follow the list. A new line takes the Sequence after the
 * highest. A reorder message from the view renumbers the lines. The Financial.JournalLineEditCell
 * message asks the view to open a line's Account cell. Saving checks that each line with an amount
 * has an account and hands all lines to Server.PostJournal. On success it starts over with one
 * empty line; on a ValidationException it shows the message and keeps everything.
 */
namespace Infusion.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Cinch;
    using Infusion.CommonUtilities.Exceptions;
    using Infusion.DataObjects;
    using Infusion.DataObjects.Financials;
    using Infusion.DataObjects.GridResults.Financials;
    using MEFedMVVM.ViewModelLocator;

    /// <summary>
    /// A journal batch being entered: its date, description and lines, the debits less credits
    /// (the variance, zero when it balances), and posting it through the server.
    /// </summary>
    [ExportViewModel("FinJournalBatchAddEditViewModel")]
    public class FinJournalBatchAddEditViewModel : InfViewModelBase
    {
        private DateTime batchDate = DateTime.Today;
        private string description;
        private DOFinJournal selectedJournalLine;
        private double totalDebit;
        private double totalCredit;
        private double variance;

        public FinJournalBatchAddEditViewModel()
        {
            DisplayName = "Journal Batch";
            Accounts = Server.GetJournalAccounts();
            JournalLines = new ObservableCollection<DOFinJournal>();
            // Fires on adding, removing, moving and clearing lines, but not on edits to a line's
            // Debit or Credit; those show in the totals only when RecalculateVariance is called.
            JournalLines.CollectionChanged += (s, e) => RecalculateVariance();
            NewJournalCommand = new SimpleCommand<object, object>(x => NewJournal(true));
            SaveCommand = new SimpleCommand<object, object>(x => Save());
            // The batch opens with one selected line, without asking the view to edit a cell.
            NewJournal(false);
        }

        /// <summary>The accounts a line can be coded to.</summary>
        public IList<DOFinAccountGLResult> Accounts { get; private set; }

        public ObservableCollection<DOFinJournal> JournalLines { get; private set; }

        public DOFinJournal SelectedJournalLine
        {
            get { return selectedJournalLine; }
            set
            {
                selectedJournalLine = value;
                NotifyPropertyChanged("SelectedJournalLine");
            }
        }

        public DateTime BatchDate
        {
            get { return batchDate; }
            set
            {
                batchDate = value;
                NotifyPropertyChanged("BatchDate");
            }
        }

        public string Description
        {
            get { return description; }
            set
            {
                description = value;
                NotifyPropertyChanged("Description");
            }
        }

        public double TotalDebit
        {
            get { return totalDebit; }
            private set
            {
                totalDebit = value;
                NotifyPropertyChanged("TotalDebit");
            }
        }

        public double TotalCredit
        {
            get { return totalCredit; }
            private set
            {
                totalCredit = value;
                NotifyPropertyChanged("TotalCredit");
            }
        }

        /// <summary>Debits less credits; the batch posts only when it is zero.</summary>
        public double Variance
        {
            get { return variance; }
            private set
            {
                variance = value;
                NotifyPropertyChanged("Variance");
            }
        }

        /// <summary>Adds a line at the end and opens its account cell.</summary>
        public SimpleCommand<object, object> NewJournalCommand { get; private set; }

        public SimpleCommand<object, object> SaveCommand { get; private set; }

        public void RecalculateVariance()
        {
            // Null amounts count as zero. Each sum and the difference are rounded to cents, so
            // debits of 100.10 and 50.05 against a credit of 150.15 give a Variance of exactly 0.
            TotalDebit = Math.Round(JournalLines.Sum(x => x.Debit.GetValueOrDefault()), 2);
            TotalCredit = Math.Round(JournalLines.Sum(x => x.Credit.GetValueOrDefault()), 2);
            Variance = Math.Round(TotalDebit - TotalCredit, 2);
        }

        private void NewJournal(bool editAccount)
        {
            // The next Sequence is one above the highest rather than the count: lines numbered 1,
            // 2 and 5 give 6, and an empty batch starts at 1.
            var line = new DOFinJournal { Sequence = JournalLines.Count == 0 ? 1 : JournalLines.Max(x => x.Sequence) + 1 };
            JournalLines.Add(line);
            SelectedJournalLine = line;
            if (editAccount)
            {
                Mediator.Instance.NotifyColleagues("Financial.JournalLineEditCell", "Account");
            }
        }

        /// <summary>
        /// A line has been dragged to a new place (the view's ReorderBehavior has moved it and given
        /// it a Sequence between its neighbours'): the lines are put in Sequence order and numbered
        /// 1, 2, 3, ... again.
        /// </summary>
        [MediatorMessageSink("Financial.JournalBatchEntryReorder")]
        private void JournalBatchEntryReorder(IDOSequence moved)
        {
            // The cast turns any other IDOSequence into null, so a message about an item outside
            // this batch is ignored.
            if (!JournalLines.Contains(moved as DOFinJournal))
            {
                return;
            }

            // OrderBy is stable, so lines with equal Sequence keep their list order. For example,
            // a list A(1), B(3), C(2) orders to A, C, B; C moves to index 1 and the lines are
            // renumbered 1, 2, 3.
            List<DOFinJournal> ordered = JournalLines.OrderBy(x => x.Sequence).ToList();
            for (int i = 0; i < ordered.Count; i++)
            {
                // Moving each line in turn to index i leaves the first i places final, so IndexOf
                // finds the line at or after i.
                JournalLines.Move(JournalLines.IndexOf(ordered[i]), i);
                ordered[i].Sequence = i + 1;
            }
        }

        private void Save()
        {
            // Only lines with an amount need an account; lines without one are still passed to the
            // server.
            DOFinJournal uncoded = JournalLines.FirstOrDefault(x => x.HasAmount && x.AccountID <= 0);
            if (uncoded != null)
            {
                _messageBoxService.ShowError("Each line with an amount needs an account.");
                SelectedJournalLine = uncoded;
                Mediator.Instance.NotifyColleagues("Financial.JournalLineEditCell", "Account");
                return;
            }

            // Only ValidationException is caught here; any other exception from PostJournal goes
            // to the caller.
            try
            {
                string reference = Server.PostJournal(BatchDate, Description, JournalLines.ToList());
                _messageBoxService.ShowInformation(string.Format("Journal {0} has been posted.", reference));
            }
            catch (ValidationException ex)
            {
                _messageBoxService.ShowError(ex.Message);
                return;
            }

            // BatchDate is kept for the next batch, and clearing the lines resets the totals
            // through CollectionChanged.
            Description = null;
            JournalLines.Clear();
            NewJournal(false);
        }
    }
}
