/*
 * Keeps product-transfer lines and tax totals in step with grid edits. Ending a Quantity or Rate
 * cell edit recalculates the selected transaction line and then the tax totals. Ending a row edit
 * runs the view model's last-line check, and F8 in the rate column runs the product pricing
 * command. The view model is fetched from the DataContext at the start of each handler.
 */
using System.Windows;
using Infusion.ViewModels;
using Telerik.Windows.Controls;
using System.Windows.Input;

namespace Infusion.SyneLin
{
    /// <summary>
    /// Interaction logic for TransferProductsView.xaml
    /// </summary>
    public partial class TransferProductsView : InfUserControl
    {
        TransferProductsViewModel vm;

        public TransferProductsView()
        {
            InitializeComponent();
            grid1.CellEditEnded += grid1_CellEditEnded;
            grid1.RowEditEnded += grid1_RowEditEnded;
        }

        void grid1_RowEditEnded(object sender, GridViewRowEditEndedEventArgs e)
        {
            GetVM();
            vm.CheckIfLastLine();
        }

        void grid1_CellEditEnded(object sender, GridViewCellEditEndedEventArgs e)
        {
            GetVM();
            if (e.Cell.Column.UniqueName == "Quantity")
            {
                vm.SelectedTransactionLine.Recalculate();
                vm.CalculateTaxTotals();
            }

            if (e.Cell.Column.UniqueName == "Rate")
            {
                vm.SelectedTransactionLine.Recalculate();
                vm.CalculateTaxTotals();
            }

            if (e.Cell.Column.UniqueName == "ProductCode")
            {
                return;
            }
        }

        /// <summary>
        /// Casts only while vm is null, so the first successful cast is kept and later DataContext
        /// changes are not seen; a failed cast is retried on the next call.
        /// </summary>
        void GetVM()
        {
            if (vm == null)
            {
                vm = this.DataContext as TransferProductsViewModel;
            }
        }

        private void RateColumn_KeyDown(object sender, KeyEventArgs e)
        {
            GetVM();
            // Only F8 triggers the pricing command, and the event is not marked handled, so the
            // key still reaches the editor.
            if (e.Key == Key.F8)
            {
                vm.SelectProductPricingCommand.Execute(true);
            }
        }
    }
}
