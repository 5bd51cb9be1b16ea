namespace Infusion.ViewModels
{
    using Cinch;
    using MEFedMVVM.ViewModelLocator;

    /// <summary>Entry of a manual sale of products over the counter (ManualSaleProductsView).</summary>
    [ExportViewModel("ManualSaleProductsViewModel")]
    public class ManualSaleProductsViewModel : StockTransactionViewModel
    {
        public ManualSaleProductsViewModel()
        {
            DisplayName = "Manual sale";
            SelectProductPricingCommand = new SimpleCommand<object, object>(x => SelectProductPricing());
        }

        public SimpleCommand<object, object> SelectProductPricingCommand { get; private set; }
    }
}
