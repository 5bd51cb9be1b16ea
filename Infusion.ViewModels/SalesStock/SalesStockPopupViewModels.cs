/*
 * Holds the state of three modal popups: each sets DisplayName from a title or product code and
 * exposes what the user picks or types. The opener reads that result once ShowDialog returns true.
 */
namespace Infusion.ViewModels
{
    using System.Collections.Generic;
    using Infusion.DataObjects.Products;
    using Infusion.DataObjects.Sales;

    /// <summary>The pick-list popup (Sales.PickListView): the user picks one of the items.</summary>
    public class PickListViewModel : InfViewModelBase
    {
        private DOPickListItem selectedItem;

        public PickListViewModel(string title, List<DOPickListItem> items)
        {
            DisplayName = title;
            // The list reference is stored as given.
            Items = items;
        }

        public List<DOPickListItem> Items { get; private set; }

        /// <summary>
        /// Stays null until the user picks, so Pick returns null when the dialog closes with true
        /// but nothing selected.
        /// </summary>
        public DOPickListItem SelectedItem
        {
            get { return selectedItem; }
            set
            {
                selectedItem = value;
                NotifyPropertyChanged("SelectedItem");
            }
        }
    }

    /// <summary>The value-entry popup (Sales.EnterValueView): the user types a value as text.</summary>
    public class EnterValueViewModel : InfViewModelBase
    {
        private string text;

        public EnterValueViewModel(string title, string text)
        {
            DisplayName = title;
            // Sets the field directly, so no Text change notice is raised during construction.
            this.text = text;
        }

        public string Text
        {
            get { return text; }
            set
            {
                text = value;
                NotifyPropertyChanged("Text");
            }
        }
    }

    /// <summary>The product pricing popup (Products.SelectProductPricingView): the user picks one of a product's prices.</summary>
    public class SelectProductPricingViewModel : InfViewModelBase
    {
        private DOProductPricingLevel selectedPrice;

        public SelectProductPricingViewModel(string productCode, List<DOProductPricingLevel> prices)
        {
            DisplayName = "Prices of " + productCode;
            Prices = prices;
        }

        public List<DOProductPricingLevel> Prices { get; private set; }

        /// <summary>
        /// Null when no price was picked; SelectProductPricing then leaves the line's rate
        /// unchanged.
        /// </summary>
        public DOProductPricingLevel SelectedPrice
        {
            get { return selectedPrice; }
            set
            {
                selectedPrice = value;
                NotifyPropertyChanged("SelectedPrice");
            }
        }
    }
}
