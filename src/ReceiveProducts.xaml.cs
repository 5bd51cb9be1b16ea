/*
 * Keeps received-product lines and tax totals in step with grid edits. A Quantity or Rate cell
 * edit recalculates the selected line and then the tax totals. The last-line check runs both after
 * a row edit and on every move of the current cell. The view model is fetched from the DataContext
 * at the start of each handler.
 */
using System.Windows;
using Infusion.ViewModels;
using Telerik.Windows.Controls;

namespace Infusion.SyneLin
{
    /// <summary>
    /// Interaction logic for ReceiveProductsView.xaml
    /// </summary>
    public partial class ReceiveProductsView : InfUserControl
    {
        ReceiveProductsViewModel vm;

        public ReceiveProductsView()
        {
            InitializeComponent();
            grid1.CellEditEnded += grid1_CellEditEnded;
            grid1.RowEditEnded += grid1_RowEditEnded;
            // Hooking CurrentCellChanged makes the last-line check run when the user merely moves
            // between cells, not only after an edit.
            grid1.CurrentCellChanged += grid1_CurrentCellChanged;
        }

        void grid1_CurrentCellChanged(object sender, GridViewCurrentCellChangedEventArgs e)
        {
            GetVM();
            vm.CheckIfLastLine();
        }

        void grid1_RowEditEnded(object sender, GridViewRowEditEndedEventArgs e)
        {
            GetVM();
            vm.CheckIfLastLine();
        }

        void grid1_CellEditEnded(object sender, GridViewCellEditEndedEventArgs e)
        {
            GetVM();
            // A Quantity edit resets Rate to Cost before recalculating; a Rate edit keeps the rate
            // entered.
            if (e.Cell.Column.UniqueName == "Quantity")
            {
                vm.SelectedTransactionLine.Rate = vm.SelectedTransactionLine.Cost;
                vm.SelectedTransactionLine.Recalculate();
                vm.CalculateTaxTotals();
                // Each matched column returns straight away, so only one branch runs per edit.
                return;
            }
            
            if (e.Cell.Column.UniqueName == "Rate")
            {
                vm.SelectedTransactionLine.Recalculate();
                vm.CalculateTaxTotals();
                return;
            }

            if (e.Cell.Column.UniqueName == "ProductCode")
            {
                return;
            }
        }

        /// <summary>
        /// Casts only while vm is null: the first successful cast is kept for the life of the view,
        /// and a failed cast is retried on the next call.
        /// </summary>
        void GetVM()
        {
            if (vm == null)
            {
                vm = this.DataContext as ReceiveProductsViewModel;
            }
        }
    }
}
