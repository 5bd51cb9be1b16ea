namespace Infusion.ViewModels
{
    using MEFedMVVM.ViewModelLocator;

    /// <summary>Entry of a transfer of products between locations (TransferProductsView).</summary>
    [ExportViewModel("TransferProductsViewModel")]
    public class TransferProductsViewModel : StockTransactionViewModel
    {
        public TransferProductsViewModel()
        {
            DisplayName = "Transfer products";
        }
    }
}
