/*
 * Code-behind for the product pricing selection view, which only loads its XAML layout when
 * constructed.
 */
using System.Windows;
using System.Windows.Controls;
using Infusion.DataObjects.Products;
using Infusion.ViewModels;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace Infusion.SyneLin
{
	public partial class SelectProductPricingView : InfUserControl
	{
		public SelectProductPricingView()
		{
			InitializeComponent();
		}
	}
}
