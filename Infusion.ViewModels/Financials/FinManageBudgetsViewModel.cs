/*
 * Loads every budget row from the server into an observable list for editing, and sends the whole
 * list back in a single call.
 */
namespace Infusion.ViewModels
{
    using System.Collections.ObjectModel;
    using System.Linq;
    using Cinch;
    using Infusion.DataObjects.Financials;
    using MEFedMVVM.ViewModelLocator;

    /// <summary>The budgets of the profit and loss accounts for the twelve periods of the year.</summary>
    [ExportViewModel("FinManageBudgetsViewModel")]
    public class FinManageBudgetsViewModel : InfViewModelBase
    {
        public FinManageBudgetsViewModel()
        {
            DisplayName = "Budgets";
            Budgets = new ObservableCollection<DOFinAccountBudget>(Server.GetBudgets());
            SaveCommand = new SimpleCommand<object, object>(x => Save());
        }

        public ObservableCollection<DOFinAccountBudget> Budgets { get; private set; }

        public SimpleCommand<object, object> SaveCommand { get; private set; }

        /// <summary>
        /// Every row is sent, edited or not. The confirmation appears only after SaveBudgets
        /// returns, and an exception from it is not caught here.
        /// </summary>
        private void Save()
        {
            Server.SaveBudgets(Budgets.ToList());
            _messageBoxService.ShowInformation("The budgets have been saved.");
        }
    }
}
