namespace Infusion.ViewModels
{
    using Cinch;
    using MEFedMVVM.ViewModelLocator;

    /// <summary>Entry of a transfer of products between locations (TransferProductsView).</summary>
    [ExportViewModel("TransferProductsViewModel")]
    public class TransferProductsViewModel : StockTransactionViewModel
    {
        public TransferProductsViewModel()
        {
            DisplayName = "Transfer products";
            SelectProductPricingCommand = new SimpleCommand<object, object>(x => SelectProductPricing());
        }

        public SimpleCommand<object, object> SelectProductPricingCommand { get; private set; }
    }
}
