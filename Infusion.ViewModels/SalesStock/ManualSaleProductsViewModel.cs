namespace Infusion.ViewModels
{
    using MEFedMVVM.ViewModelLocator;

    /// <summary>Entry of a manual sale of products over the counter (ManualSaleProductsView).</summary>
    [ExportViewModel("ManualSaleProductsViewModel")]
    public class ManualSaleProductsViewModel : StockTransactionViewModel
    {
        public ManualSaleProductsViewModel()
        {
            DisplayName = "Manual sale";
        }
    }
}
