/*
 * Drives the sales, quote, pricing, barcode and stock-document view models through their commands
 * and properties as a user would, then checks lines, rates, totals, messages and popups. Each test
 * builds a view model with Create and scripts the popup answer with Pick or Enter before running
 * the command that opens the popup, because both only replace InPopup and the next popup reads it.
 * The base class records every message box in Messages and every popup key in Popups, so an empty
 * Popups and a message prove a command was refused before it asked the user. EditPricingCell
 * replays a grid edit's steps in their required order.
 */
namespace Infusion.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Cinch;
    using Infusion.DataObjects.Products;
    using Infusion.DataObjects.Sales;
    using Infusion.ViewModels;
    using Xunit;

    public class SalesStockTests : TestServer
    {
        public SalesStockTests()
        {
            // Every popup is cancelled unless a test scripts an answer, so a command that opens a
            // popup with no script leaves the document unchanged, which
            // ACancelledPickOrMoveOffTheEndChangesNothing relies on.
            InPopup = (key, state) => false;
        }

        // ---- one test per job ----

        [Fact]
        public void AnInvoicesLinesArePickedMovedAndTotalled()
        {
            var invoice = Create<CustomerEnterInvoiceViewModel>("CustomerEnterInvoiceViewModel");
            // A customer must be chosen before ProductCodeLookupCommand and
            // CustomerProductsLookupCommand will open a popup, as PricedLookupsNeedACustomer
            // shows.
            invoice.SelectedCustomer = invoice.Customers.Single(x => x.CustomerCode == "ACME");

            // Pick only arms the answer; the lookup on the next line opens the pick list that uses
            // it.
            Pick("BOLT10");
            invoice.ProductCodeLookupCommand.Execute(true);
            invoice.SelectedLine = invoice.Lines.Last();
            Pick("PAINT4L");
            invoice.ProductCodeLookupCommand.Execute(true);
            // Whatever each move does on its own, the asserted order shows PAINT4L ending above
            // BOLT10 and the blank entry line still last after the second move.
            invoice.MoveUpCommand.Execute(true);
            invoice.SelectedLine = invoice.Lines.Last();
            invoice.MoveUpCommand.Execute(true);
            // After the moves Lines[1] is BOLT10 at ACME's rate of 25, so a quantity of 2 gives
            // 50, and PAINT4L's 63 makes the 113 lines total.
            invoice.Lines[1].Quantity = 2;
            invoice.Freight = 10;

            Assert.Equal(new[] { "PAINT4L", "BOLT10", null }, invoice.Lines.Select(x => x.Code));
            Assert.Equal(25m, invoice.Lines[1].Rate);
            Assert.Equal(63m + 50m, invoice.LinesTotal);
            // Each tax figure is 15% of its base: 15% of the 113 lines total is 16.95 and 15% of
            // the 10 freight is 1.50, so Total is 113 + 10 + 18.45 = 141.45.
            Assert.Equal(16.95m + 1.50m, invoice.TaxTotal);
            Assert.Equal(113m + 10m + 18.45m, invoice.Total);
        }

        [Fact]
        public void AQuotesRateIsPickedFromTheProductsPrices()
        {
            var quote = Create<CustomerPrepareQuoteViewModel>("CustomerPrepareQuoteViewModel");
            quote.SelectedCustomer = quote.Customers.Single(x => x.CustomerCode == "SMITH");
            Pick("LADDER6");
            quote.ProductCodeLookupCommand.Execute(true);
            // PriceLookupCommand works on the selected line, and APriceLookupNeedsAProductLine
            // shows it refuses with a message when none is selected.
            quote.SelectedLine = quote.Lines[0];

            Pick("Trade");
            quote.PriceLookupCommand.Execute(true);

            Assert.Equal(137.50m, quote.Lines[0].Rate);
            Assert.Equal(137.50m, quote.LinesTotal);
            // Each armed pick matched one pick list, one for the product and one for the price
            // level, so two popups are recorded under the same key.
            Assert.Equal(new[] { "Sales.PickListView", "Sales.PickListView" }, Popups);
        }

        [Fact]
        public void APricingLevelIsRecalculatedAfterACostChange()
        {
            var product = Create<AddEditProductViewModel>("AddEditProductViewModel");
            product.SelectedProduct = product.Products.Single(x => x.ProductCode == "BOLT10");
            // Before the cost change the three levels read 30, 25 and 23.
            Assert.Equal(new[] { 30m, 25m, 23m }, product.PricingLevels.Select(x => x.Price));

            product.LatestPurchaseCost = 28;
            // Setting LatestPurchaseCost alone does not reprice; RecalculateAllPricingLevels must
            // run before the prices reflect the cost of 28.
            product.RecalculateAllPricingLevels();

            Assert.Equal(new[] { 45m, 37.50m, 33m }, product.PricingLevels.Select(x => x.Price));
            Assert.Equal(10m, product.PricingLevels[2].Percentage);
        }

        [Fact]
        public void BarcodesAreSearchedByBarcodeProductCodeOrDescription()
        {
            var search = Create<SearchProductBarcodesViewModel>("SearchProductBarcodesViewModel");
            // Five barcodes appear with no search text.
            Assert.Equal(5, search.Barcodes.Count);

            // Lowercase text matches, so the search ignores case.
            search.SearchText = "paint";
            Assert.Equal("9400001000202", search.Barcodes.Single().Barcode);
            // The surrounding spaces are ignored, and the digits match two barcodes, both of
            // BOLT10.
            search.SearchText = " 94000010001 ";
            Assert.All(search.Barcodes, x => Assert.Equal("BOLT10", x.ProductObject.ProductCode));
            Assert.Equal(2, search.Barcodes.Count);
        }

        [Theory]
        [InlineData("OrderProductsViewModel")]
        [InlineData("ReceiveProductsViewModel")]
        [InlineData("TransferProductsViewModel")]
        [InlineData("WriteOffProductsViewModel")]
        [InlineData("ManualSaleProductsViewModel")]
        public void AStockDocumentIsTotalledAndGetsANewEntryLine(string name)
        {
            // Each named view model resolves to a StockTransactionViewModel, and each starts with
            // exactly one blank line, which Single asserts.
            var document = Create<StockTransactionViewModel>(name);
            document.SelectedTransactionLine = document.Lines.Single();

            // Lowercase "bolt10" still finds the product, whose description and rate fill the
            // line.
            document.SelectedTransactionLine.ProductCode = "bolt10";
            document.SelectedTransactionLine.Quantity = 3;
            // The steps run in this order: the line works out its own amount, then the document
            // sums tax, then CheckIfLastLine adds a new entry line because the filled line was
            // last.
            document.SelectedTransactionLine.Recalculate();
            document.CalculateTaxTotals();
            document.CheckIfLastLine();

            Assert.Equal("Bolt M10 x 50, box of 100", document.Lines[0].Description);
            Assert.Equal(20m, document.Lines[0].Rate);
            // The stock rate for BOLT10 is 20, not ACME's 25: 3 × 20 = 60, tax at 15% is 9, and
            // the total is 69.
            Assert.Equal(60m, document.SubTotal);
            Assert.Equal(9m, document.TaxTotal);
            Assert.Equal(69m, document.Total);
            Assert.Equal(2, document.Lines.Count);
        }

        // ---- pricing rules ----

        [Theory]
        [InlineData(PricingBasis.Amount, true, false)]
        [InlineData(PricingBasis.Price, true, true)]
        public void AMethodLetsTheUserEditWhatItPricesBy(PricingBasis basis, bool percentageLocked, bool amountLocked)
        {
            var level = new DOProductPricingLevel();
            // The basis alone decides the locks: Amount leaves the amount editable, and Price
            // locks both the percentage and the amount.
            level.SetReadOnlyPriceLevelProps(new DOProductPricingMethod { Basis = basis });
            Assert.Equal(percentageLocked, level.PercentageIsReadOnly);
            Assert.Equal(amountLocked, level.AmountIsReadOnly);
        }

        [Fact]
        public void AnEditedFieldIsKeptAndTheOthersFollow()
        {
            var product = Create<AddEditProductViewModel>("AddEditProductViewModel");
            product.SelectedProduct = product.Products.Single(x => x.ProductCode == "LADDER6");
            // LADDER6's first level is retail at 200.
            DOProductPricingLevel retail = product.PricingLevels[0];
            Assert.Equal(200m, retail.Price);

            // Editing the price moves the others over a base of 110: 220 − 110 leaves an amount of
            // 110, which is 50% of the price.
            retail.Price = 220;
            Assert.Equal(110m, retail.Amount);
            Assert.Equal(50m, retail.Percentage);

            // This edit does not hold: the price stays at 220 and the percentage reads 50 again.
            retail.Percentage = 100;
            Assert.Equal(220m, retail.Price);
            Assert.Equal(50m, retail.Percentage);

            // An edited amount sets the price: 110 + 40 = 150.
            retail.Amount = 40;
            Assert.Equal(150m, retail.Price);
        }

        [Fact]
        public void ChangingTheMethodOrDefaultsRepricesTheLevelAsTheGridDoes()
        {
            var product = Create<AddEditProductViewModel>("AddEditProductViewModel");
            product.SelectedProduct = product.Products.Single(x => x.ProductCode == "PAINT4L");
            product.SelectedPricingLevel = product.PricingLevels[0];
            Assert.Equal(77.56m, product.SelectedPricingLevel.Percentage);

            // Changing only the method ID reprices nothing until EditPricingCell replays the
            // grid's steps for that column.
            product.SelectedPricingLevel.PricingMethodID = 1;
            EditPricingCell(product, "PricingMethodID");
            // Method 1 gives a price of 79.90, an editable percentage and a read-only amount.
            Assert.Equal(79.90m, product.SelectedPricingLevel.Price);
            Assert.False(product.SelectedPricingLevel.PercentageIsReadOnly);
            Assert.True(product.SelectedPricingLevel.AmountIsReadOnly);

            // With UseDefaults the price becomes 67.50 and the percentage is locked even though
            // method 1 left it editable.
            product.SelectedPricingLevel.UseDefaults = true;
            EditPricingCell(product, "UseDefaults");
            Assert.Equal(67.50m, product.SelectedPricingLevel.Price);
            Assert.True(product.SelectedPricingLevel.PercentageIsReadOnly);
        }

        // ---- sales document rules ----

        [Fact]
        public void PricedLookupsNeedACustomer()
        {
            var invoice = Create<CustomerEnterInvoiceViewModel>("CustomerEnterInvoiceViewModel");
            // Neither lookup opens a popup with no customer chosen; each shows one message, giving
            // two.
            invoice.ProductCodeLookupCommand.Execute(true);
            invoice.CustomerProductsLookupCommand.Execute(true);

            Assert.Equal(2, Messages.Count);
            Assert.Empty(Popups);
        }

        [Fact]
        public void CustomerProductsComeAtTheirContractRate()
        {
            var invoice = Create<CustomerEnterInvoiceViewModel>("CustomerEnterInvoiceViewModel");
            invoice.SelectedCustomer = invoice.Customers.Single(x => x.CustomerCode == "ACME");
            Pick("LADDER6");
            // The armed pick is used by the customer products list, which brings in ACME's
            // contract rate of 130 rather than the retail 200, with a cost of 110.
            invoice.CustomerProductsLookupCommand.Execute(true);
            // Weight and cubic totals come only from this command, here 9.8 and 0.12 for the
            // single ladder line.
            invoice.TotalWeightCubicCommand.Execute(true);

            Assert.Equal(130m, invoice.Lines[0].Rate);
            Assert.Equal(110m, invoice.Lines[0].Cost);
            Assert.Equal(9.8m, invoice.TotalWeight);
            Assert.Equal(0.12m, invoice.TotalCubic);
        }

        [Fact]
        public void AGLLineIsTaxedAtItsAccountsTaxGroupAndANoteGoesOnTheLine()
        {
            var invoice = Create<CustomerEnterInvoiceViewModel>("CustomerEnterInvoiceViewModel");
            // A GL account is picked by its code, here 400, and no customer is needed for it.
            Pick("400");
            invoice.GLLookupCommand.Execute(true);
            invoice.Lines[0].Rate = 80;
            invoice.SelectedLine = invoice.Lines[1];
            Pick("2");
            // The note fills the selected blank line with the text of standard note 2, and a new
            // blank entry line follows, making three lines.
            invoice.StandardNoteLookupCommand.Execute(true);

            Assert.Equal(SalesLineType.GLAccount, invoice.Lines[0].LineType);
            // The 80 on the GL line draws no tax from that account's tax group, so TaxTotal stays
            // 0.
            Assert.Equal(0m, invoice.TaxTotal);
            Assert.Equal(SalesLineType.Note, invoice.Lines[1].LineType);
            Assert.Equal("Warranty", invoice.Lines[1].Description);
            Assert.Equal(3, invoice.Lines.Count);
        }

        [Fact]
        public void AMiscChargeFillsABlankLineElseGoesAfterTheCurrentOne()
        {
            var invoice = Create<CustomerEnterInvoiceViewModel>("CustomerEnterInvoiceViewModel");
            // With no line selected, the first misc charge fills the blank entry line.
            invoice.MiscCommand.Execute(true);
            invoice.SelectedLine = invoice.Lines[0];
            // With a filled line selected, the charge is inserted after it and becomes the
            // selected line, leaving the blank entry line last.
            invoice.MiscCommand.Execute(true);

            Assert.Equal(new[] { "MISC", "MISC", null }, invoice.Lines.Select(x => x.Code));
            Assert.Same(invoice.Lines[1], invoice.SelectedLine);
        }

        [Fact]
        public void EnteredValuesChangeTheLineAndBadOnesAreRefused()
        {
            var invoice = Create<CustomerEnterInvoiceViewModel>("CustomerEnterInvoiceViewModel");
            invoice.MiscCommand.Execute(true);
            invoice.Lines[0].Rate = 10;

            // The quantity buildup evaluates the text: 2 × 3.5 + 1 = 8.
            Enter("2 x 3.5 + 1");
            invoice.QuantityBuildupCommand.Execute(true);
            Enter("10");
            // A 10% discount on 8 × 10 = 80 leaves an amount of 72.
            invoice.SetDiscountCommand.Execute(true);
            Enter("4.25");
            invoice.AdjustCostCommand.Execute(true);
            Assert.Equal(8m, invoice.Lines[0].Quantity);
            Assert.Equal(72m, invoice.Lines[0].Amount);
            Assert.Equal(4.25m, invoice.Lines[0].Cost);

            // An incomplete expression and a non-number each show one message and leave quantity,
            // amount and cost as they were.
            Enter("2 x");
            invoice.QuantityBuildupCommand.Execute(true);
            Enter("abc");
            invoice.AdjustCostCommand.Execute(true);
            Assert.Equal(2, Messages.Count);
            Assert.Equal(72m, invoice.Lines[0].Amount);
            Assert.Equal(4.25m, invoice.Lines[0].Cost);
        }

        [Fact]
        public void ACancelledPickOrMoveOffTheEndChangesNothing()
        {
            var invoice = Create<CustomerEnterInvoiceViewModel>("CustomerEnterInvoiceViewModel");
            invoice.SelectedCustomer = invoice.Customers[0];
            // The pick list opens once and is cancelled by the constructor's default answer, so
            // the line stays empty.
            invoice.ProductCodeLookupCommand.Execute(true);
            invoice.SelectedLine = invoice.Lines[0];
            // Moving the only line up has nowhere to go and changes nothing.
            invoice.MoveUpCommand.Execute(true);

            Assert.Null(invoice.Lines.Single().Code);
            Assert.Single(Popups);
        }

        [Fact]
        public void APriceLookupNeedsAProductLine()
        {
            var quote = Create<CustomerPrepareQuoteViewModel>("CustomerPrepareQuoteViewModel");
            // With no line selected the command shows a message and opens no price list.
            quote.PriceLookupCommand.Execute(true);

            Assert.Single(Messages);
            Assert.Empty(Popups);
        }

        // ---- stock document rules ----

        [Fact]
        public void AnUnknownProductCodeIsToldAndLeavesTheLineEmpty()
        {
            var receipt = Create<ReceiveProductsViewModel>("ReceiveProductsViewModel");
            receipt.SelectedTransactionLine = receipt.Lines[0];
            // An unknown code shows one message, leaves the description null and adds no entry
            // line.
            receipt.Lines[0].ProductCode = "NOPE";
            receipt.CheckIfLastLine();

            Assert.Single(Messages);
            Assert.Null(receipt.Lines[0].Description);
            Assert.Single(receipt.Lines);
        }

        [Fact]
        public void OnlyTheLastLineWithAProductAddsAnEntryLine()
        {
            var order = Create<OrderProductsViewModel>("OrderProductsViewModel");
            order.Lines[0].ProductCode = "GLOVES";
            // However often CheckIfLastLine runs, it adds only one entry line after the GLOVES
            // line, so the count ends at 2.
            order.CheckIfLastLine();
            order.SelectedTransactionLine = order.Lines[0];
            order.CheckIfLastLine();
            order.CheckIfLastLine();

            Assert.Equal(2, order.Lines.Count);
        }

        [Fact]
        public void APickedProductPriceBecomesTheLinesRate()
        {
            var sale = Create<ManualSaleProductsViewModel>("ManualSaleProductsViewModel");
            // With no line selected the command only shows a message and opens no popup, which
            // keeps Popups at one at the end.
            sale.SelectProductPricingCommand.Execute(true);
            Assert.Single(Messages);

            sale.SelectedTransactionLine = sale.Lines[0];
            sale.Lines[0].ProductCode = "GLOVES";
            // The popup's state is the pricing view model, so the script chooses its Retail price
            // before confirming.
            InPopup = (key, state) =>
            {
                var pricing = (SelectProductPricingViewModel)state;
                pricing.SelectedPrice = pricing.Prices.Single(x => x.PriceLevelName == "Retail");
                return true;
            };
            sale.SelectProductPricingCommand.Execute(true);

            // The chosen price of 9.50 becomes the rate, and the total matches it.
            Assert.Equal(9.50m, sale.Lines[0].Rate);
            Assert.Equal(9.50m, sale.Total);
            Assert.Equal("Products.SelectProductPricingView", Popups.Single());
        }

        /// <summary>What ProductSectionPricingView does when a cell of its grid has been edited.</summary>
        private static void EditPricingCell(AddEditProductViewModel vm, string column)
        {
            DOProductPricingLevel level = vm.SelectedPricingLevel;
            // Locks are set from the level's current method first; SingleOrDefault yields null
            // when no method has the level's ID.
            level.SetReadOnlyPriceLevelProps(vm.PricingMethods.SingleOrDefault(x => x.ProductPricingMethodID == level.PricingMethodID));
            // The column is recorded so that the recalculation keeps the edited field and works
            // out the others from it.
            level.LastEditedField = column;
            vm.RecalculatePricingLevel(level);
            // This runs last so that UseDefaults overrides the locks set by the method, as
            // ChangingTheMethodOrDefaultsRepricesTheLevelAsTheGridDoes expects.
            level.SetReadOnlyBasedOnUseDefault();
        }

        /// <summary>
        /// Arms every later popup, until replaced, to select the pick list item with this code and
        /// confirm; Single throws unless exactly one item has the code.
        /// </summary>
        private void Pick(string code)
        {
            InPopup = (key, state) =>
            {
                var picker = (PickListViewModel)state;
                picker.SelectedItem = picker.Items.Single(x => x.Code == code);
                return true;
            };
        }

        /// <summary>
        /// Arms every later popup, until replaced, to type this text into the value entry popup and
        /// confirm.
        /// </summary>
        private void Enter(string text)
        {
            InPopup = (key, state) =>
            {
                ((EnterValueViewModel)state).Text = text;
                return true;
            };
        }
    }
}
