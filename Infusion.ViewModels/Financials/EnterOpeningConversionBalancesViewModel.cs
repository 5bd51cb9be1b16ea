namespace Infusion.ViewModels
{
    using Infusion.DataObjects.GridResults.Financials;
    using MEFedMVVM.ViewModelLocator;

    /// <summary>The balances the accounts had when the books were converted to this system.</summary>
    [ExportViewModel("EnterOpeningConversionBalancesViewModel")]
    public class EnterOpeningConversionBalancesViewModel : FinOpeningBalancesViewModel
    {
        public EnterOpeningConversionBalancesViewModel()
            : base(true)
        {
            DisplayName = "Conversion Balances";
        }

        /// <summary>The account's new balance replaces oldBalance in the conversion journal.</summary>
        public void CreateOpenConversionJournal(DOFinAccountGLResult account, double newBalance, double oldBalance)
        {
            AdjustJournal(account, newBalance, oldBalance);
        }
    }
}
