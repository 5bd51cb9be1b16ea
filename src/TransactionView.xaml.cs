/*
 * Code-behind for a transaction grid that adds an ascending sort on TransactionDate when the
 * control loads, and does so for at most two Loaded events.
 */
using Infusion.WpfCustomControls;
using System.ComponentModel;
using System.Windows;
using Cinch;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Controls.Input;
using Telerik.Windows.Data;

namespace Infusion.SyneLin
{
    /// <summary>
    /// Interaction logic for TransactionView.xaml
    /// </summary>
    public partial class TransactionView : InfUserControl
    {
        /// <summary>
        /// Counts how many Loaded events have added a sort descriptor; it stops at 2.
        /// </summary>
        private int loadedCount = 0;
        public TransactionView()
        {
            this.InitializeComponent();
            // Detaching before attaching keeps at most one subscription of this handler.
            this.Loaded -= new RoutedEventHandler(TransactionView_Loaded);
            this.Loaded += new RoutedEventHandler(TransactionView_Loaded);
        }

        private void TransactionView_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again when the control is re-added to the visual tree; the first and
            // second events each add a descriptor, and later ones add nothing.
            if (loadedCount < 2)
            {
                SortDescriptor sortdecending = new SortDescriptor();
                sortdecending.Member = "TransactionDate";
                sortdecending.SortDirection = ListSortDirection.Ascending;
                this.radGrid.SortDescriptors.Add(sortdecending);
                loadedCount = loadedCount + 1;
            }
        }
    }
}
