/*
 * Keeps order lines and tax totals current as the user edits a grid. Handlers wired in the
 * constructor fetch the view model from DataContext. They then have it check for the last line
 * after the current cell moves or a row edit ends, and recalculate the edited line and tax totals
 * after a Quantity or Rate cell edit.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Infusion.DataObjects.Products;
using Infusion.ViewModels;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace Infusion.SyneLin
{
    /// <summary>
    /// Interaction logic for OrderProductsView.xaml
    /// </summary>
    public partial class OrderProductsView : InfUserControl
    {
        /// <summary>
        /// Null until the first grid event, and stays null if DataContext is not an
        /// OrderProductsViewModel.
        /// </summary>
        private OrderProductsViewModel vm;

        public OrderProductsView()
        {
            this.InitializeComponent();

            this.grid1.CellEditEnded += new EventHandler<GridViewCellEditEndedEventArgs>(this.grid1_CellEditEnded);
            this.grid1.RowEditEnded += new EventHandler<GridViewRowEditEndedEventArgs>(grid1_RowEditEnded);
            this.grid1.CurrentCellChanged += new EventHandler<GridViewCurrentCellChangedEventArgs>(grid1_CurrentCellChanged);
        }

        /// <summary>
        /// Fires on every cell move, so the last-line check runs even without an edit.
        /// </summary>
        private void grid1_CurrentCellChanged(object sender,GridViewCurrentCellChangedEventArgs e)
        {
            GetVM();
            vm.CheckIfLastLine();
        }

        void grid1_RowEditEnded(object sender, GridViewRowEditEndedEventArgs e)
        {
            GetVM();
            vm.CheckIfLastLine();
        }

        private void grid1_CellEditEnded(object sender, GridViewCellEditEndedEventArgs e)
        {
            GetVM();
            // A Quantity edit resets Rate from Cost; a Rate edit keeps the rate entered. The line
            // is recalculated before the tax totals so they use the updated line.
            if (e.Cell.Column.UniqueName == "Quantity")
            {
                vm.SelectedTransactionLine.Rate = vm.SelectedTransactionLine.Cost;
                vm.SelectedTransactionLine.Recalculate();
                vm.CalculateTaxTotals();
            }

            if (e.Cell.Column.UniqueName == "Rate")
            {
                vm.SelectedTransactionLine.Recalculate();
                vm.CalculateTaxTotals();
            }
        }

        /// <summary>
        /// Reads DataContext only while vm is null, so a later DataContext change is not picked up.
        /// </summary>
        private void GetVM()
        {
            if (vm == null)
            {
                vm = this.DataContext as OrderProductsViewModel;
            }
        }
    }

    
}
