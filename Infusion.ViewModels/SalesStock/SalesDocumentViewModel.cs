/*
 * Runs entry of a customer sales document whose lines, popups and totals are kept in step through
 * change events. The constructor loads customers, products and the default tax rate from the
 * server once, then hooks Lines so that every line added passes its property changes to
 * Line_PropertyChanged. Function-key commands act on CurrentLine: they ask the user through Pick
 * or EnterNumber, then write the line's fields. A line's input fields trigger its Recalculate, its
 * Amount and TaxAmount notices trigger CalculateTotals, and a new Code triggers EnsureEntryLine.
 * Freight reaches the totals directly through its setter, while the weight and cubic totals are
 * computed only by their own command.
 */
namespace Infusion.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;
    using Cinch;
    using Infusion.DataObjects.Financials;
    using Infusion.DataObjects.Products;
    using Infusion.DataObjects.Sales;

    /// <summary>
    /// A customer's sales document (invoice or quote) in entry: its lines, which always end with a
    /// blank entry line, the commands the lines grid's function keys run, and the totals, which
    /// follow every change of a line or of the freight.
    /// </summary>
    public abstract class SalesDocumentViewModel : InfViewModelBase
    {
        /// <summary>
        /// Loaded once at construction; ProductCodeLookup lists these, and SetProduct requires the
        /// picked code to be among them.
        /// </summary>
        private readonly List<DOProduct> products;
        /// <summary>
        /// A percentage: MISC lines take it as their tax rate, and CalculateTotals taxes the
        /// freight at it.
        /// </summary>
        private readonly decimal defaultTaxRate;
        private DOCustomer selectedCustomer;
        private DOSalesLine selectedLine;
        private decimal freight;
        private decimal linesTotal;
        private decimal taxTotal;
        private decimal total;
        private decimal totalWeight;
        private decimal totalCubic;

        protected SalesDocumentViewModel()
        {
            Customers = Server.GetCustomers();
            products = Server.GetProducts();
            defaultTaxRate = Server.GetDefaultTaxRate();
            Lines = new ObservableCollection<DOSalesLine>();
            // The handler is attached before the first line is added, so that line is subscribed
            // like every later one.
            Lines.CollectionChanged += Lines_CollectionChanged;
            // The initial blank entry line; it also keeps Lines non-empty for the Last() call in
            // CurrentLine.
            Lines.Add(new DOSalesLine());

            MoveUpCommand = new SimpleCommand<object, object>(x => Move(-1));
            MoveDownCommand = new SimpleCommand<object, object>(x => Move(1));
            StandardNoteLookupCommand = new SimpleCommand<object, object>(x => StandardNoteLookup());
            MiscCommand = new SimpleCommand<object, object>(x => AddMiscCharge());
            AdjustCostCommand = new SimpleCommand<object, object>(x => AdjustCost());
            GLLookupCommand = new SimpleCommand<object, object>(x => GLLookup());
            ProductCodeLookupCommand = new SimpleCommand<object, object>(x => ProductCodeLookup());
            QuantityBuildupCommand = new SimpleCommand<object, object>(x => QuantityBuildup());
            SetDiscountCommand = new SimpleCommand<object, object>(x => SetDiscount());
            CustomerProductsLookupCommand = new SimpleCommand<object, object>(x => CustomerProductsLookup());
            TotalWeightCubicCommand = new SimpleCommand<object, object>(x => TotalWeightCubic());
        }

        public List<DOCustomer> Customers { get; private set; }

        /// <summary>The customer, whose price level prices the products picked.</summary>
        public DOCustomer SelectedCustomer
        {
            get { return selectedCustomer; }
            set
            {
                // Existing lines keep their rates; only later product lookups use the new
                // customer's price level.
                selectedCustomer = value;
                NotifyPropertyChanged("SelectedCustomer");
            }
        }

        public ObservableCollection<DOSalesLine> Lines { get; private set; }

        public DOSalesLine SelectedLine
        {
            get { return selectedLine; }
            set
            {
                selectedLine = value;
                NotifyPropertyChanged("SelectedLine");
            }
        }

        public decimal Freight
        {
            get { return freight; }
            set
            {
                freight = value;
                NotifyPropertyChanged("Freight");
                // Freight is not a line, so its change reaches the totals only through this call.
                CalculateTotals();
            }
        }

        /// <summary>The lines' amounts, before freight and tax.</summary>
        public decimal LinesTotal
        {
            get { return linesTotal; }
            private set
            {
                linesTotal = value;
                NotifyPropertyChanged("LinesTotal");
            }
        }

        /// <summary>The lines' tax and the freight's, at the default tax rate.</summary>
        public decimal TaxTotal
        {
            get { return taxTotal; }
            private set
            {
                taxTotal = value;
                NotifyPropertyChanged("TaxTotal");
            }
        }

        public decimal Total
        {
            get { return total; }
            private set
            {
                total = value;
                NotifyPropertyChanged("Total");
            }
        }

        public decimal TotalWeight
        {
            get { return totalWeight; }
            private set
            {
                totalWeight = value;
                NotifyPropertyChanged("TotalWeight");
            }
        }

        public decimal TotalCubic
        {
            get { return totalCubic; }
            private set
            {
                totalCubic = value;
                NotifyPropertyChanged("TotalCubic");
            }
        }

        public SimpleCommand<object, object> MoveUpCommand { get; private set; }

        public SimpleCommand<object, object> MoveDownCommand { get; private set; }

        public SimpleCommand<object, object> StandardNoteLookupCommand { get; private set; }

        public SimpleCommand<object, object> MiscCommand { get; private set; }

        public SimpleCommand<object, object> AdjustCostCommand { get; private set; }

        public SimpleCommand<object, object> GLLookupCommand { get; private set; }

        public SimpleCommand<object, object> ProductCodeLookupCommand { get; private set; }

        public SimpleCommand<object, object> QuantityBuildupCommand { get; private set; }

        public SimpleCommand<object, object> SetDiscountCommand { get; private set; }

        public SimpleCommand<object, object> CustomerProductsLookupCommand { get; private set; }

        public SimpleCommand<object, object> TotalWeightCubicCommand { get; private set; }

        /// <summary>The line the commands work on: the selected one, else the entry line.</summary>
        protected DOSalesLine CurrentLine
        {
            get { return SelectedLine ?? Lines.Last(); }
        }

        /// <summary>Shows the pick-list popup; the item picked, or null when none was.</summary>
        protected DOPickListItem Pick(string title, List<DOPickListItem> items)
        {
            var picker = new PickListViewModel(title, items);
            // ShowDialog returns a nullable bool; comparing with true treats a null result like a
            // cancel.
            return _uiVisualizerService.ShowDialog("Sales.PickListView", picker) == true ? picker.SelectedItem : null;
        }

        private void Move(int offset)
        {
            DOSalesLine line = SelectedLine;
            // -1 stands for no selection, or for a line no longer in Lines, and makes the guard
            // below return.
            int index = line == null ? -1 : Lines.IndexOf(line);

            // The blank entry line stays last: it does not move, and no line moves below it.
            int entryIndex = Lines.Count - 1;
            // Example with three filled lines and the entry line at index 3: index 2 with offset 1
            // gives 3, which is not below 3, so nothing moves; index 0 with offset -1 gives -1,
            // which is also refused.
            if (index < 0 || index == entryIndex || index + offset < 0 || index + offset >= entryIndex)
            {
                return;
            }

            Lines.Move(index, index + offset);
            // Set again after the move so the SelectedLine notice is raised with the moved line.
            SelectedLine = line;
        }

        /// <summary>The note's title becomes the current line's description; a blank line becomes a note line.</summary>
        private void StandardNoteLookup()
        {
            // Each note's id, formatted invariantly, is its pick-list code; the value is not used
            // and is passed as 0.
            DOPickListItem picked = Pick("Standard notes", Server.GetStandardNotes().Select(x => new DOPickListItem(x.NoteId.ToString(CultureInfo.InvariantCulture), x.Title, 0)).ToList());
            if (picked == null)
            {
                return;
            }

            DOSalesLine line = CurrentLine;
            line.Description = picked.Description;
            // Only a line without a code is retyped; a product or GL line keeps its type and code
            // and takes just the note's title as its description.
            if (string.IsNullOrEmpty(line.Code))
            {
                line.LineType = SalesLineType.Note;
                // Setting Code raises the notice that makes EnsureEntryLine add a new entry line
                // when this was the last line.
                line.Code = "NOTE";
            }
        }

        /// <summary>A blank current line becomes the misc charge; else one is inserted after it.</summary>
        private void AddMiscCharge()
        {
            DOSalesLine line = CurrentLine;
            // A line that already holds a code is left alone, and the charge goes on a new line
            // right after it.
            if (!string.IsNullOrEmpty(line.Code))
            {
                line = new DOSalesLine();
                // The new blank line is hooked by Lines_CollectionChanged on insert, so the field
                // settings below reach Line_PropertyChanged.
                Lines.Insert(Lines.IndexOf(CurrentLine) + 1, line);
            }

            line.LineType = SalesLineType.Misc;
            line.Description = "Miscellaneous charge";
            line.TaxRate = defaultTaxRate;
            line.Quantity = 1;
            // Code is set last, so the line is fully filled in before EnsureEntryLine reacts to
            // the code.
            line.Code = "MISC";
            // Selects the charge, so the next command acts on it instead of on the entry line.
            SelectedLine = line;
        }

        private void AdjustCost()
        {
            DOSalesLine line = CurrentLine;
            // A cancelled or unparsable entry gives null and leaves the cost as it was.
            decimal? cost = EnterNumber("Cost of " + line.Code, line.Cost);
            if (cost != null)
            {
                line.Cost = cost.Value;
            }
        }

        /// <summary>Codes the current line to a GL account, taxed at the account's default tax group.</summary>
        private void GLLookup()
        {
            IList<DOFinGLAccount> accounts = Server.GetGLAccounts();
            DOPickListItem picked = Pick("GL accounts", accounts.Select(x => new DOPickListItem(x.AccountCode, x.AccountName, 0)).ToList());
            if (picked == null)
            {
                return;
            }

            // Single finds the account by the picked code and throws when no account, or more than
            // one, has it.
            DOFinGLAccount account = accounts.Single(x => x.AccountCode == picked.Code);
            DOFinTaxGroup taxGroup = Server.GetTaxGroups().FirstOrDefault(x => x.TaxGroupID == account.DefaultTaxGroupID);
            DOSalesLine line = CurrentLine;
            line.LineType = SalesLineType.GLAccount;
            line.Description = account.AccountName;
            // Cost, weight and cubic are zeroed because an account line carries no product, so it
            // adds nothing to TotalWeightCubic.
            line.Cost = 0;
            line.Weight = 0;
            line.Cubic = 0;
            // Without a matching tax group the line is taxed at 0.
            line.TaxRate = taxGroup == null ? 0 : taxGroup.Rate;
            // A quantity already typed is kept; only a zero becomes 1.
            if (line.Quantity == 0)
            {
                line.Quantity = 1;
            }

            // Set last, so the entry line is added only after this line is complete.
            line.Code = account.AccountCode;
        }

        /// <summary>Any product, at the customer's price level (the product's first level when it has none there).</summary>
        private void ProductCodeLookup()
        {
            if (!HasCustomer())
            {
                return;
            }

            List<DOPickListItem> items = products.Select(p =>
            {
                // One pricing-level call is made per product each time the list opens.
                List<DOProductPricingLevel> levels = Server.GetProductPricingLevels(p.ProductCode);
                // A product priced at the customer's level shows that price; one without that
                // level shows its first level's price; one with no levels shows 0.
                DOProductPricingLevel level = levels.FirstOrDefault(x => x.PriceLevelName == SelectedCustomer.PriceLevel) ?? levels.FirstOrDefault();
                return new DOPickListItem(p.ProductCode, p.Description, level == null ? 0 : level.Price);
            }).ToList();
            DOPickListItem item = Pick("Products", items);
            if (item != null)
            {
                // The picked value becomes the rate; SetProduct takes the rest of the line from
                // the product.
                SetProduct(CurrentLine, item.Code, item.Value);
            }
        }

        /// <summary>Takes a quantity built up as a sum of products of factors, e.g. "2 x 3.6 + 1".</summary>
        private void QuantityBuildup()
        {
            DOSalesLine line = CurrentLine;
            // The popup starts from the current quantity, written as text in the user's culture.
            var entry = new EnterValueViewModel("Quantity build-up of " + line.Code, line.Quantity.ToString(CultureInfo.CurrentCulture));
            if (_uiVisualizerService.ShowDialog("Sales.EnterValueView", entry) != true)
            {
                return;
            }

            decimal quantity = 0;
            // Example: "2 x 3.6 + 1" splits into the terms "2 x 3.6 " and " 1"; the first gives 2
            // × 3.6 = 7.2 and the second gives 1, so the quantity is 8.2. Null text counts as
            // empty.
            foreach (string term in (entry.Text ?? string.Empty).Split('+'))
            {
                decimal product = 1;
                // NumberStyles.Number allows spaces around a factor; an empty factor, as in "2 + "
                // or in an empty entry, fails to parse.
                foreach (string factor in term.Split('x', 'X', '*'))
                {
                    decimal value;
                    if (!decimal.TryParse(factor, NumberStyles.Number, CultureInfo.CurrentCulture, out value))
                    {
                        _messageBoxService.ShowInformation(string.Format("'{0}' is not a quantity build-up such as 2 x 3.6 + 1.", entry.Text));
                        // Any bad factor stops the whole build-up, so the quantity stays unchanged
                        // rather than partly summed.
                        return;
                    }

                    product *= value;
                }

                quantity += product;
            }

            // The Quantity change makes Line_PropertyChanged recalculate the line.
            line.Quantity = quantity;
        }

        private void SetDiscount()
        {
            DOSalesLine line = CurrentLine;
            // Cancel or unparsable input keeps the old discount.
            decimal? discount = EnterNumber("Discount % of " + line.Code, line.DiscountPercent);
            if (discount != null)
            {
                line.DiscountPercent = discount.Value;
            }
        }

        /// <summary>The customer's products, at their contract rates.</summary>
        private void CustomerProductsLookup()
        {
            if (!HasCustomer())
            {
                return;
            }

            DOPickListItem item = Pick("Products of " + SelectedCustomer.Name, Server.GetCustomerProducts(SelectedCustomer.CustomerCode));
            if (item != null)
            {
                // The item's code must also be among the products loaded at construction, or the
                // Single call in SetProduct throws.
                SetProduct(CurrentLine, item.Code, item.Value);
            }
        }

        private void TotalWeightCubic()
        {
            // Sums quantity times unit weight and unit cubic over all lines; these totals are set
            // only here, so line edits do not refresh them until the command runs again.
            TotalWeight = Lines.Sum(x => x.Quantity * x.Weight);
            TotalCubic = Lines.Sum(x => x.Quantity * x.Cubic);
        }

        private void SetProduct(DOSalesLine line, string productCode, decimal rate)
        {
            // Single throws when the code is missing from products or appears there twice.
            DOProduct product = products.Single(x => x.ProductCode == productCode);
            line.LineType = SalesLineType.Product;
            line.Description = product.Description;
            line.Cost = product.Cost;
            line.TaxRate = product.TaxRate;
            line.Weight = product.Weight;
            line.Cubic = product.Cubic;
            // The rate comes from the caller's pick, not from the product.
            line.Rate = rate;
            if (line.Quantity == 0)
            {
                line.Quantity = 1;
            }

            // Code is set last: its notice adds the new entry line only once this line is
            // complete.
            line.Code = product.ProductCode;
        }

        private bool HasCustomer()
        {
            if (SelectedCustomer == null)
            {
                // Shows a message and returns false when no customer is chosen, so the
                // customer-priced lookups stop before opening.
                _messageBoxService.ShowInformation("Please select the customer first.");
            }

            return SelectedCustomer != null;
        }

        /// <summary>Shows the value-entry popup; the number entered, or null when cancelled or not a number.</summary>
        private decimal? EnterNumber(string title, decimal current)
        {
            var entry = new EnterValueViewModel(title, current.ToString(CultureInfo.CurrentCulture));
            if (_uiVisualizerService.ShowDialog("Sales.EnterValueView", entry) != true)
            {
                return null;
            }

            decimal value;
            // Parses in the user's culture with NumberStyles.Number, so thousands separators and
            // surrounding spaces are accepted; null text fails.
            if (!decimal.TryParse(entry.Text, NumberStyles.Number, CultureInfo.CurrentCulture, out value))
            {
                _messageBoxService.ShowInformation(string.Format("'{0}' is not a number.", entry.Text));
                return null;
            }

            return value;
        }

        /// <summary>Keeps a blank entry line at the end.</summary>
        private void EnsureEntryLine()
        {
            // Only the last line is checked: a code set on an earlier line leaves the blank last
            // line as it is, and clearing a code never removes a line.
            if (!string.IsNullOrEmpty(Lines.Last().Code))
            {
                Lines.Add(new DOSalesLine());
            }
        }

        private void CalculateTotals()
        {
            LinesTotal = Lines.Sum(x => x.Amount);
            // Freight tax is rounded to 2 places with halves away from zero: freight 0.10 at 25%
            // gives 0.025, which becomes 0.03. The lines' TaxAmount values are summed as they are.
            TaxTotal = Lines.Sum(x => x.TaxAmount) + Math.Round(Freight * defaultTaxRate / 100, 2, MidpointRounding.AwayFromZero);
            // Tax is added on top of the lines, because LinesTotal excludes it.
            Total = LinesTotal + Freight + TaxTotal;
        }

        private void Lines_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // OldItems is null on an add and NewItems is null on a remove; the empty arrays let
            // both loops run. A Move lists the line in both, so it is unhooked and hooked again,
            // which keeps a single subscription.
            foreach (DOSalesLine line in e.OldItems ?? new DOSalesLine[0])
            {
                line.PropertyChanged -= Line_PropertyChanged;
            }

            foreach (DOSalesLine line in e.NewItems ?? new DOSalesLine[0])
            {
                line.PropertyChanged += Line_PropertyChanged;
            }

            // Any add, insert, move or removal retotals the document.
            CalculateTotals();
        }

        /// <summary>An edited line is recalculated, and its new amounts retotal the document.</summary>
        private void Line_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Input fields only make the line recalculate; the totals change through the
                // line's Amount and TaxAmount notices handled below.
                case "Quantity":
                case "Rate":
                case "DiscountPercent":
                case "TaxRate":
                    ((DOSalesLine)sender).Recalculate();
                    break;
                case "Amount":
                case "TaxAmount":
                    CalculateTotals();
                    break;
                // A new code on the last line makes EnsureEntryLine append a blank entry line.
                case "Code":
                    EnsureEntryLine();
                    break;
            }
        }
    }
}
