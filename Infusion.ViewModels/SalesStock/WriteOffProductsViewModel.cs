namespace Infusion.ViewModels
{
    using Cinch;
    using MEFedMVVM.ViewModelLocator;

    /// <summary>Entry of a write-off of damaged or lost products (WriteOffProductsView).</summary>
    [ExportViewModel("WriteOffProductsViewModel")]
    public class WriteOffProductsViewModel : StockTransactionViewModel
    {
        public WriteOffProductsViewModel()
        {
            DisplayName = "Write off products";
            SelectProductPricingCommand = new SimpleCommand<object, object>(x => SelectProductPricing());
        }

        public SimpleCommand<object, object> SelectProductPricingCommand { get; private set; }
    }
}
