namespace Infusion.ViewModels
{
    using MEFedMVVM.ViewModelLocator;

    /// <summary>Entry of a write-off of damaged or lost products (WriteOffProductsView).</summary>
    [ExportViewModel("WriteOffProductsViewModel")]
    public class WriteOffProductsViewModel : StockTransactionViewModel
    {
        public WriteOffProductsViewModel()
        {
            DisplayName = "Write off products";
        }
    }
}
