namespace Infusion.ViewModels
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Cinch;
    using Infusion.DataObjects.Financials;
    using MEFedMVVM.ViewModelLocator;

    /// <summary>Daily banking: the receipts to bank, tagged one by one into the deposit.</summary>
    [ExportViewModel("CbDailyBankingViewModel")]
    public class CbDailyBankingViewModel : InfViewModelBase
    {
        private int taggedCount;
        private double taggedTotal;

        public CbDailyBankingViewModel()
        {
            DisplayName = "Daily Banking";
            Deposits = new ObservableCollection<DOCbDeposit>(Server.GetDepositsToBank());
            CheckBoxMouseUpCommand = new SimpleCommand<object, object>(x => RecalculateTagged());
        }

        public ObservableCollection<DOCbDeposit> Deposits { get; private set; }

        /// <summary>Run by the view once a tag check box has toggled: recounts the tagged receipts.</summary>
        public SimpleCommand<object, object> CheckBoxMouseUpCommand { get; private set; }

        public int TaggedCount
        {
            get { return taggedCount; }
            private set
            {
                taggedCount = value;
                NotifyPropertyChanged("TaggedCount");
            }
        }

        /// <summary>The amount of the tagged receipts: the deposit to bank.</summary>
        public double TaggedTotal
        {
            get { return taggedTotal; }
            private set
            {
                taggedTotal = value;
                NotifyPropertyChanged("TaggedTotal");
            }
        }

        private void RecalculateTagged()
        {
            TaggedCount = Deposits.Count(x => x.IsTagged);
            TaggedTotal = Math.Round(Deposits.Where(x => x.IsTagged).Sum(x => x.Amount), 2);
        }
    }
}
