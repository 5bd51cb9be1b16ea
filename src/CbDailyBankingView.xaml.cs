/*
 * Code-behind for a banking grid view with two jobs. During export it turns the tagged column's
 * boolean into readable text. After a checkbox click it runs a view-model command once the
 * dispatcher has gone idle.
 */
using System;
using System.Windows.Controls;
using System.Windows.Threading;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;
using Infusion.ViewModels;


namespace Infusion.SyneLin
{
    /// <summary>
    /// Interaction logic for CbDailyBankingView.xaml
    /// </summary>
    public partial class CbDailyBankingView : InfUserControl
    {
        public CbDailyBankingView()
        {
            InitializeComponent();
            
        }

        /// <summary>
        /// Only cell elements of the column whose UniqueName is "IsTagged" are rewritten, true
        /// becoming "Tagged" and false "Untagged". Every other cell, and every non-cell element,
        /// exports with its value unchanged.
        /// </summary>
        private void grid1_ElementExporting(object sender, GridViewElementExportingEventArgs e)
        {
            switch (e.Element)
            {
                case Telerik.Windows.Controls.ExportElement.Cell:
                    GridViewDataColumn column = e.Context as GridViewDataColumn;
                    if (column != null && column.UniqueName == "IsTagged")
                    {
                        bool isTagged = (bool)e.Value;
                        e.Value = (isTagged) ? "Tagged" : "Untagged";
                    }

                    break;
            }
        }

        private void CheckBox_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {   
            // Posting at ContextIdle runs the command only after higher-priority dispatcher work,
            // including data binding, has been processed. If the DataContext is not a
            // CbDailyBankingViewModel, nothing happens.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                CbDailyBankingViewModel vm = this.DataContext as CbDailyBankingViewModel;
                if (vm != null)
                {
                    vm.CheckBoxMouseUpCommand.Execute(true);
                }
            }), DispatcherPriority.ContextIdle);
        }
    }
}
