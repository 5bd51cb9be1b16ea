namespace Infusion.ViewModels
{
    using Infusion.DataObjects.GridResults.Financials;
    using MEFedMVVM.ViewModelLocator;

    /// <summary>The balance sheet accounts' balances at the start of the financial year.</summary>
    [ExportViewModel("EnterOpeningYearBalancesViewModel")]
    public class EnterOpeningYearBalancesViewModel : FinOpeningBalancesViewModel
    {
        public EnterOpeningYearBalancesViewModel()
            : base(false)
        {
            DisplayName = "Opening Year Balances";
        }

        /// <summary>The account's new balance replaces oldBalance in the opening balance journal.</summary>
        public void CreateOpenBalanceJournal(DOFinAccountGLResult account, double newBalance, double oldBalance)
        {
            AdjustJournal(account, newBalance, oldBalance);
        }
    }
}
