namespace Infusion.ViewModels
{
    using MEFedMVVM.ViewModelLocator;

    /// <summary>Entry of a purchase order of products from a supplier (OrderProductsView).</summary>
    [ExportViewModel("OrderProductsViewModel")]
    public class OrderProductsViewModel : StockTransactionViewModel
    {
        public OrderProductsViewModel()
        {
            DisplayName = "Purchase order";
        }
    }
}
