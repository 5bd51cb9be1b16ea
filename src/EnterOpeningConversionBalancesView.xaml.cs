/*
 * Turns edits in grid1 into opening conversion journal entries through the
 * EnterOpeningConversionBalancesViewModel held in DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using Infusion.CommonUtilities;
using Telerik.Windows.Controls;
using Infusion.DataObjects;
using Infusion.ViewModels;

using Infusion.DataObjects.GridResults;
using Infusion.DataObjects.Financials;
using Infusion.DataObjects.GridResults.Financials;
using Telerik.Windows.Controls.GridView;

namespace Infusion.SyneLin
{
    public partial class EnterOpeningConversionBalancesView : InfUserControl
    {
        public EnterOpeningConversionBalancesView()
        {
            InitializeComponent();
            // The subscription comes after InitializeComponent because grid1 is only created when
            // the XAML is loaded.
            this.grid1.CellEditEnded += grid1_CellEditEnded;

        }

        void grid1_CellEditEnded(object sender, Telerik.Windows.Controls.GridViewCellEditEndedEventArgs e)
        {
            var vm = this.DataContext as EnterOpeningConversionBalancesViewModel;
            // Only edits to NewBalance that change its value count. Editing 100.0 to 100.0 does
            // nothing, while 100.0 to 250.0 enables saving and passes the row's account, 250.0 and
            // 100.0 to the view model.
            if (e.Cell.Column.UniqueName == "NewBalance" && (double)e.NewData != (double)e.OldData)
            {
                vm.SaveEnabled = true;
                vm.CreateOpenConversionJournal((DOFinAccountGLResult)((RadRowItem)(sender as RadGridView).RowInEditMode).Item, (double)e.NewData, (double)e.OldData);
            }
        }
    }
}
