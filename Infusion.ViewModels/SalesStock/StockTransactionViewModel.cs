namespace Infusion.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Linq;
    using Cinch;
    using Infusion.DataObjects.Products;

    /// <summary>
    /// A stock document in entry (purchase order, receipt, transfer, write-off, manual sale): its
    /// product lines, which end with a blank entry line, and its totals. A product code typed into a
    /// line fills it from the product, at the product's cost; the view recalculates a line that the
    /// user edits and then retotals the document.
    /// </summary>
    public abstract class StockTransactionViewModel : InfViewModelBase
    {
        private readonly List<DOProduct> products;
        private DOStockTransactionLine selectedTransactionLine;
        private decimal subTotal;
        private decimal taxTotal;
        private decimal total;

        protected StockTransactionViewModel()
        {
            products = Server.GetProducts();
            Lines = new ObservableCollection<DOStockTransactionLine>();
            Lines.CollectionChanged += Lines_CollectionChanged;
            Lines.Add(new DOStockTransactionLine());
            SelectProductPricingCommand = new SimpleCommand<object, object>(x => SelectProductPricing());
        }

        public ObservableCollection<DOStockTransactionLine> Lines { get; private set; }

        public DOStockTransactionLine SelectedTransactionLine
        {
            get { return selectedTransactionLine; }
            set
            {
                selectedTransactionLine = value;
                NotifyPropertyChanged("SelectedTransactionLine");
            }
        }

        public decimal SubTotal
        {
            get { return subTotal; }
            private set
            {
                subTotal = value;
                NotifyPropertyChanged("SubTotal");
            }
        }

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

        /// <summary>F8 in the Rate column (transfer, write-off and manual sale): picks a price for the selected line.</summary>
        public SimpleCommand<object, object> SelectProductPricingCommand { get; private set; }

        /// <summary>Adds a blank entry line when the selected line is the last one and holds a product.</summary>
        public void CheckIfLastLine()
        {
            DOStockTransactionLine line = SelectedTransactionLine;
            if (line != null && line == Lines.Last() && !string.IsNullOrEmpty(line.ProductCode))
            {
                Lines.Add(new DOStockTransactionLine());
            }
        }

        /// <summary>Totals the lines' amounts and tax.</summary>
        public void CalculateTaxTotals()
        {
            SubTotal = Lines.Sum(x => x.Amount);
            TaxTotal = Lines.Sum(x => x.TaxAmount);
            Total = SubTotal + TaxTotal;
        }

        /// <summary>Picks one of the selected line's product prices (SelectProductPricingView) as its rate.</summary>
        private void SelectProductPricing()
        {
            DOStockTransactionLine line = SelectedTransactionLine;
            DOProduct product = line == null ? null : FindProduct(line.ProductCode);
            if (product == null)
            {
                _messageBoxService.ShowInformation("Please select a line with a product first.");
                return;
            }

            var pricing = new SelectProductPricingViewModel(product.ProductCode, Server.GetProductPricingLevels(product.ProductCode));
            if (_uiVisualizerService.ShowDialog("Products.SelectProductPricingView", pricing) == true && pricing.SelectedPrice != null)
            {
                line.Rate = pricing.SelectedPrice.Price;
                line.Recalculate();
                CalculateTaxTotals();
            }
        }

        private DOProduct FindProduct(string productCode)
        {
            return products.FirstOrDefault(x => string.Equals(x.ProductCode, productCode, StringComparison.OrdinalIgnoreCase));
        }

        private void Lines_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            foreach (DOStockTransactionLine line in e.OldItems ?? new DOStockTransactionLine[0])
            {
                line.PropertyChanged -= Line_PropertyChanged;
            }

            foreach (DOStockTransactionLine line in e.NewItems ?? new DOStockTransactionLine[0])
            {
                line.PropertyChanged += Line_PropertyChanged;
            }

            CalculateTaxTotals();
        }

        /// <summary>A product code entered fills the line from the product; an unknown one is told and empties it.</summary>
        private void Line_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != "ProductCode")
            {
                return;
            }

            var line = (DOStockTransactionLine)sender;
            DOProduct product = FindProduct(line.ProductCode);
            if (product == null && !string.IsNullOrEmpty(line.ProductCode))
            {
                _messageBoxService.ShowInformation(string.Format("There is no product '{0}'.", line.ProductCode));
                line.ProductCode = null;
                return;
            }

            line.Description = product == null ? null : product.Description;
            line.Cost = product == null ? 0 : product.Cost;
            line.Rate = line.Cost;
            line.TaxRate = product == null ? 0 : product.TaxRate;
            if (product != null && line.Quantity == 0)
            {
                line.Quantity = 1;
            }

            line.Recalculate();
            CalculateTaxTotals();
        }
    }
}
