/*
 * Blocks editing of the Percentage or Amount cell of a Telerik grid row whenever that row's
 * pricing-level object marks the value as read-only.
 */
using System;
using Infusion;
using System.Windows.Controls;
using System.Windows;
using Telerik.Windows.Controls;

namespace Infusion.SyneLin
{
    /// <summary>
    /// Interaction logic for ProductPricingLevelsView.xaml
    /// </summary>
    public partial class ProductPricingLevelsView : Infusion.SyneLin.InfUserControl
    {
        /// <summary>
        /// Constructor. Initializes the view.
        /// </summary>
        public ProductPricingLevelsView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Columns are matched by UniqueName, case-sensitively. e.Cancel is assigned on every call,
        /// so it ends false for any other column or an editable cell.
        /// </summary>
        private void grid1_BeginningEdit(object sender, GridViewBeginningEditRoutedEventArgs e)
        {
            bool blnCancel = false;
            if (e.Cell.Column.UniqueName.Equals("Percentage"))
            {
                if ((e.Row.DataContext as Infusion.DataObjects.Products.DOProductPricingLevel).PercentageIsReadOnly)
                    blnCancel = true;
            }
            else if (e.Cell.Column.UniqueName.Equals("Amount"))
            {
                if ((e.Row.DataContext as Infusion.DataObjects.Products.DOProductPricingLevel).AmountIsReadOnly)
                    blnCancel = true;
            }
            e.Cancel = blnCancel;
        }
    }
}
