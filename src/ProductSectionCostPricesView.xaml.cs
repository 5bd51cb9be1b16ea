/*
 * Recalculates every pricing level of a product whenever the latest purchase cost or latest
 * shipping cost control changes value. Both handlers share one AddEditProductViewModel, taken from
 * DataContext on first use and then cached.
 */
using System.Windows;
using System.Windows.Controls;

namespace Infusion.SyneLin
{
    /// <summary>
    /// Interaction logic for ProductSectionCostPricesView.xaml
    /// </summary>
    public partial class ProductSectionCostPricesView : InfUserControl
    {
        ViewModels.AddEditProductViewModel vm;

        public ProductSectionCostPricesView()
        {
            InitializeComponent();

            // Both controls route to the same full recalculation, so an edit to either cost
            // refreshes all levels.
            this.latestShippingCost.ValueChanged += new System.EventHandler<Telerik.Windows.RadRoutedEventArgs>(this.latestShippingCost_ValueChanged);
            this.latestPurchaseCost.ValueChanged += new System.EventHandler<Telerik.Windows.RadRoutedEventArgs>(this.latestPurchaseCost_ValueChanged);
        }

        private void latestPurchaseCost_ValueChanged(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            LoadVM();
            vm.RecalculateAllPricingLevels();
        }

        private void latestShippingCost_ValueChanged(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            LoadVM();
            vm.RecalculateAllPricingLevels();
        }

        /// <summary>
        /// Casts DataContext only while vm is null; the first successful cast is kept for all later
        /// changes.
        /// </summary>
        private void LoadVM()
        {
            if (vm == null)
            {
                vm = this.DataContext as ViewModels.AddEditProductViewModel;
            }
        }
    }
}
