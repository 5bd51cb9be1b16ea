namespace Infusion.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Infusion.DataObjects.Products;
    using MEFedMVVM.ViewModelLocator;

    /// <summary>Search of the product barcodes (SearchProductBarcodesView) by barcode, product code or description.</summary>
    [ExportViewModel("SearchProductBarcodesViewModel")]
    public class SearchProductBarcodesViewModel : InfViewModelBase
    {
        private readonly List<DOProductBarcode> allBarcodes;
        private List<DOProductBarcode> barcodes;
        private string searchText;

        public SearchProductBarcodesViewModel()
        {
            DisplayName = "Product barcodes";
            allBarcodes = Server.GetProductBarcodes();
            barcodes = allBarcodes;
        }

        /// <summary>The barcodes that the search text matches.</summary>
        public List<DOProductBarcode> Barcodes
        {
            get { return barcodes; }
            private set
            {
                barcodes = value;
                NotifyPropertyChanged("Barcodes");
            }
        }

        /// <summary>Text that a barcode, its product code or its description contains, case aside; empty shows them all.</summary>
        public string SearchText
        {
            get { return searchText; }
            set
            {
                searchText = value;
                NotifyPropertyChanged("SearchText");
                string text = (value ?? string.Empty).Trim();
                Barcodes = allBarcodes.Where(x => Contains(x.Barcode, text) || Contains(x.ProductObject.ProductCode, text) || Contains(x.ProductObject.Description, text)).ToList();
            }
        }

        private static bool Contains(string value, string text)
        {
            return value != null && value.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0;
        }
    }
}
