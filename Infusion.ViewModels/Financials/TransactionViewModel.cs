/*
 * Fetches the posted transactions from the server once, at construction, into a list for display;
 * nothing here refreshes or changes it.
 */
namespace Infusion.ViewModels
{
    using System.Collections.ObjectModel;
    using Infusion.DataObjects.Financials;
    using MEFedMVVM.ViewModelLocator;

    /// <summary>The posted general ledger transactions.</summary>
    [ExportViewModel("TransactionViewModel")]
    public class TransactionViewModel : InfViewModelBase
    {
        public TransactionViewModel()
        {
            DisplayName = "Transactions";
            Transactions = new ObservableCollection<DOFinTransaction>(Server.GetTransactions());
        }

        public ObservableCollection<DOFinTransaction> Transactions { get; private set; }
    }
}
