/*
 * Code-behind that maps function keys to commands on a CustomerPrepareQuoteViewModel. In the grid,
 * F2 to F4, F11 and F12 always run their command. F7, F8 and F9 act only when the current cell's
 * column UniqueName matches a given name. The panel handler focuses the freight box on F5 and runs
 * the weight/cubic command on F6. The view model is taken from DataContext on the first key press
 * and kept from then on.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Infusion.ViewModels;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using System.Threading;
using System.Windows.Threading;

namespace Infusion.SyneLin
{
    /// <summary>
    /// Interaction logic for CustomerPrepareQuoteView.xaml
    /// </summary>
    public partial class CustomerPrepareQuoteView : InfUserControl
    {
        public CustomerPrepareQuoteView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Cached view model, set by GetVM once and never refreshed afterwards.
        /// </summary>
        private CustomerPrepareQuoteViewModel vm;
        private void GetVM()
        {
            // While vm is still null, each key press tries the DataContext again.
            if (vm == null)
            {
                vm = this.DataContext as CustomerPrepareQuoteViewModel;
            }
        }
        /// <summary>
        /// Key presses are never marked handled, so they continue routing whether or not a command
        /// ran.
        /// </summary>
        private void grid1_KeyDown(object sender, KeyEventArgs e)
        {
            GetVM();

            RadGridView gridView = sender as RadGridView;
            var selectedItem = gridView.CurrentItem;

            switch (e.Key)
            {
                case Key.F2:
                    vm.MoveUpCommand.Execute(true);       
                    break;

                case Key.F3:
                    vm.MoveDownCommand.Execute(true);
                    break;

                case Key.F4: // StandardNote
                    vm.StandardNoteLookupCommand.Execute(true);
                    break;

                case Key.F7: //Misc Charge       
                    // The comparison ignores case. "Code" selects the misc-charge command and
                    // "Rate" selects the cost adjustment. With no current cell the name is null,
                    // which matches neither.
                    if (string.Compare(gridView.CurrentCell?.Column.UniqueName, "Code", true) == 0)
                        vm.MiscCommand.Execute(true);
                    if (string.Compare(gridView.CurrentCell?.Column.UniqueName, "Rate", true) == 0)
                        vm.AdjustCostCommand.Execute(true);
                    break;

                case Key.F8: //gl account lookup or price reorder   
                    // F8 depends on the column: in the "Code" column it runs the GL lookup, and in
                    // the "Rate" column it runs PriceLookupCommand. In any other column it does
                    // nothing.
                    if (string.Compare(gridView.CurrentCell?.Column.UniqueName, "Code", true) == 0)
                        vm.GLLookupCommand.Execute(true);
                    if (string.Compare(gridView.CurrentCell?.Column.UniqueName, "Rate", true) == 0)
                        vm.PriceLookupCommand.Execute(true);
                    break;

                case Key.F9:
                    // F9 runs the product lookup in the "Code" column and the quantity build-up in
                    // the "Quantity" column.
                    if (string.Compare(gridView.CurrentCell?.Column.UniqueName, "Code", true) == 0)
                        vm.ProductCodeLookupCommand.Execute(true);

                    if (string.Compare(gridView.CurrentCell?.Column.UniqueName, "Quantity", true) == 0)
                        vm.QuantityBuildupCommand.Execute(true);
                    break;

                case Key.F11:
                    vm.SetDiscountCommand.Execute(true);
                    break;

                case Key.F12:
                    vm.CustomerProductsLookupCommand.Execute(true);
                    break;

                default:
                    break;
            }
        }

      
        private void MainDockPanel_KeyDown(object sender, KeyEventArgs e)
        {
            GetVM();

            switch (e.Key)
            {
                case Key.F5:
                    // Focusing through BeginInvoke defers it until the key event now being routed
                    // has been processed.
                    this.Dispatcher.BeginInvoke((ThreadStart)(() => txtFreight.Focus()));
                    break;

                case Key.F6:
                    vm.TotalWeightCubicCommand.Execute(true);
                    break;
            }
        }
    }
}
