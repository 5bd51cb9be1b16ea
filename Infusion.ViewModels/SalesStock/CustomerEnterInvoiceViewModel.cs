/*
 * Registers an invoice entry screen under its view-model name; it adds only its display title to
 * the shared sales document behaviour.
 */
namespace Infusion.ViewModels
{
    using MEFedMVVM.ViewModelLocator;

    /// <summary>Entry of a customer invoice (CustomerEnterInvoiceView).</summary>
    [ExportViewModel("CustomerEnterInvoiceViewModel")]
    public class CustomerEnterInvoiceViewModel : SalesDocumentViewModel
    {
        public CustomerEnterInvoiceViewModel()
        {
            DisplayName = "Enter invoice";
        }
    }
}
