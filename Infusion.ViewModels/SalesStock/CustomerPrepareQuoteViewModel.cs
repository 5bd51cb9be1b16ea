namespace Infusion.ViewModels
{
    using System.Linq;
    using Cinch;
    using Infusion.DataObjects.Sales;
    using MEFedMVVM.ViewModelLocator;

    /// <summary>Preparation of a customer quote (CustomerPrepareQuoteView); a line's rate may be picked from the product's prices.</summary>
    [ExportViewModel("CustomerPrepareQuoteViewModel")]
    public class CustomerPrepareQuoteViewModel : SalesDocumentViewModel
    {
        public CustomerPrepareQuoteViewModel()
        {
            DisplayName = "Prepare quote";
            PriceLookupCommand = new SimpleCommand<object, object>(x => PriceLookup());
        }

        public SimpleCommand<object, object> PriceLookupCommand { get; private set; }

        /// <summary>Picks one of the product's price-level prices as the current line's rate.</summary>
        private void PriceLookup()
        {
            DOSalesLine line = CurrentLine;
            if (line.LineType != SalesLineType.Product)
            {
                _messageBoxService.ShowInformation("A price can only be looked up on a product line.");
                return;
            }

            DOPickListItem price = Pick(
                "Prices of " + line.Code,
                Server.GetProductPricingLevels(line.Code).Select(x => new DOPickListItem(x.PriceLevelName, x.PriceLevelName + " price", x.Price)).ToList());
            if (price != null)
            {
                line.Rate = price.Value;
            }
        }
    }
}
