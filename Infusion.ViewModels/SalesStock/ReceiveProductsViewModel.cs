namespace Infusion.ViewModels
{
    using MEFedMVVM.ViewModelLocator;

    /// <summary>Entry of a receipt of products into stock (ReceiveProductsView).</summary>
    [ExportViewModel("ReceiveProductsViewModel")]
    public class ReceiveProductsViewModel : StockTransactionViewModel
    {
        public ReceiveProductsViewModel()
        {
            DisplayName = "Receive products";
        }
    }
}
