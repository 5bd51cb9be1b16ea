namespace Infusion.ViewModels
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using Infusion.DataObjects.Products;
    using MEFedMVVM.ViewModelLocator;

    /// <summary>
    /// A product's costs and pricing (AddEditProductView with its cost-prices, pricing and pricing
    /// levels sections): the product's price at each level, worked out by the level's pricing method
    /// from the latest purchase and shipping cost.
    /// </summary>
    [ExportViewModel("AddEditProductViewModel")]
    public class AddEditProductViewModel : InfViewModelBase
    {
        private DOProduct selectedProduct;
        private DOProductPricingLevel selectedPricingLevel;
        private decimal latestPurchaseCost;
        private decimal latestShippingCost;
        private bool recalculating;

        public AddEditProductViewModel()
        {
            DisplayName = "Product pricing";
            Products = Server.GetProducts();
            PricingMethods = Server.GetProductPricingMethods();
            PricingLevels = new ObservableCollection<DOProductPricingLevel>();
        }

        public List<DOProduct> Products { get; private set; }

        /// <summary>The product worked on; choosing one loads its costs and pricing levels.</summary>
        public DOProduct SelectedProduct
        {
            get { return selectedProduct; }
            set
            {
                selectedProduct = value;
                NotifyPropertyChanged("SelectedProduct");
                LoadProduct();
            }
        }

        public List<DOProductPricingMethod> PricingMethods { get; private set; }

        public ObservableCollection<DOProductPricingLevel> PricingLevels { get; private set; }

        public DOProductPricingLevel SelectedPricingLevel
        {
            get { return selectedPricingLevel; }
            set
            {
                selectedPricingLevel = value;
                NotifyPropertyChanged("SelectedPricingLevel");
            }
        }

        public decimal LatestPurchaseCost
        {
            get { return latestPurchaseCost; }
            set
            {
                latestPurchaseCost = value;
                NotifyPropertyChanged("LatestPurchaseCost");
            }
        }

        public decimal LatestShippingCost
        {
            get { return latestShippingCost; }
            set
            {
                latestShippingCost = value;
                NotifyPropertyChanged("LatestShippingCost");
            }
        }

        /// <summary>Works out the level's price, percentage and amount by its method from the latest costs, keeping the field last edited.</summary>
        public void RecalculatePricingLevel(DOProductPricingLevel level)
        {
            recalculating = true;
            try
            {
                level.Recalculate(MethodOf(level), LatestPurchaseCost + LatestShippingCost);
            }
            finally
            {
                recalculating = false;
            }
        }

        /// <summary>After a cost change every level keeps what its method prices by.</summary>
        public void RecalculateAllPricingLevels()
        {
            foreach (DOProductPricingLevel level in PricingLevels)
            {
                level.LastEditedField = null;
                RecalculatePricingLevel(level);
            }
        }

        private DOProductPricingMethod MethodOf(DOProductPricingLevel level)
        {
            return PricingMethods.SingleOrDefault(x => x.ProductPricingMethodID == level.PricingMethodID);
        }

        private void LoadProduct()
        {
            foreach (DOProductPricingLevel level in PricingLevels)
            {
                level.PropertyChanged -= Level_PropertyChanged;
            }

            PricingLevels.Clear();
            SelectedPricingLevel = null;
            if (SelectedProduct == null)
            {
                return;
            }

            foreach (DOProductPricingLevel level in Server.GetProductPricingLevels(SelectedProduct.ProductCode))
            {
                level.SetReadOnlyPriceLevelProps(MethodOf(level));
                level.SetReadOnlyBasedOnUseDefault();
                level.PropertyChanged += Level_PropertyChanged;
                PricingLevels.Add(level);
            }

            LatestPurchaseCost = SelectedProduct.LatestPurchaseCost;
            LatestShippingCost = SelectedProduct.LatestShippingCost;
        }

        /// <summary>A percentage, amount or price edited in either levels grid reprices the level from that field.</summary>
        private void Level_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!recalculating && (e.PropertyName == "Percentage" || e.PropertyName == "Amount" || e.PropertyName == "Price"))
            {
                var level = (DOProductPricingLevel)sender;
                level.LastEditedField = e.PropertyName;
                RecalculatePricingLevel(level);
            }
        }
    }
}
