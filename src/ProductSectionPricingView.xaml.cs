/*
 * Reacts to edits in a product's pricing-level grid. After a PricingMethodID or UseDefaults edit,
 * it resets which price-level fields are read-only for the chosen method. After any edit, it
 * records the edited column, recalculates the selected level and reapplies read-only state from
 * UseDefaults.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Infusion.DataObjects.Products;
using Infusion.ViewModels;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace Infusion.SyneLin
{
	public partial class ProductSectionPricingView : InfUserControl
	{
		public ProductSectionPricingView()
		{
			InitializeComponent();

			this.grid1.CellEditEnded += new EventHandler<GridViewCellEditEndedEventArgs>(grid1_CellEditEnded);
        }

	    void grid1_CellEditEnded(object sender, GridViewCellEditEndedEventArgs e)
	    {
            var vm = this.DataContext as AddEditProductViewModel;

	        if (e.Cell.Column.UniqueName == "PricingMethodID")
	        {
	            // NewData is cast to int, so the edited value must be an integer method ID.
	            PricingMethodID_ColumnChanged(vm, (int) e.NewData, e.Cell.ParentRow as GridViewRowItem);
	        }

	        if (e.Cell.Column.UniqueName == "UseDefaults")
	        {
	            // For UseDefaults the method ID comes from the selected level, not from the edit.
	            PricingMethodID_ColumnChanged(vm, vm.SelectedPricingLevel.PricingMethodID,
	                                          e.Cell.ParentRow as GridViewRowItem);
	        }
            // Set before recalculating, so the field name is in place when RecalculatePricingLevel
            // runs.
            vm.SelectedPricingLevel.LastEditedField = e.Cell.Column.UniqueName;
            vm.RecalculatePricingLevel(vm.SelectedPricingLevel);

            vm.SelectedPricingLevel.SetReadOnlyBasedOnUseDefault();

        }

	    private void PricingMethodID_ColumnChanged(AddEditProductViewModel vm, int pricingMethodID, GridViewRowItem row)
	    {
            // SingleOrDefault yields null when no method matches and throws if more than one does.
            var pricingMethod =
                vm.PricingMethods.SingleOrDefault(
                    x => x.ProductPricingMethodID == pricingMethodID);

            vm.SelectedPricingLevel.SetReadOnlyPriceLevelProps(pricingMethod);

	    }
	}
}
