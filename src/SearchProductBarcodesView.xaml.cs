/*
 * Barcode search view that puts focus on the search box when constructed and stops the grid from
 * being grouped by product code.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Infusion.ViewModels;
using Telerik.Windows.Controls;
using Infusion.SyneLin.Helpers;

namespace Infusion.SyneLin
{
	public partial class SearchProductBarcodesView : InfUserControl
	{
		public SearchProductBarcodesView()
		{
			InitializeComponent();
            FocusHelper.Focus(this.search1);
            
		}

        private void grid1_Grouping(object sender, Telerik.Windows.Controls.GridViewGroupingEventArgs e)
        {
            // Cancels only a Place grouping action on ProductObject.ProductCode; other groupings
            // proceed.
            if (e.Action == Telerik.Windows.Controls.GroupingEventAction.Place
                && ((Telerik.Windows.Data.GroupDescriptor)e.GroupDescriptor).Member == "ProductObject.ProductCode")
            {
                e.Cancel = true;
            }
        }

       
	}
}
