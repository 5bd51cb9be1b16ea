/*
 * Code-behind for a user control that adds no behaviour of its own; its constructor only loads the
 * XAML layout, and any logic lives in the markup and its bindings.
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
    public partial class ManageStandardNotesView : InfUserControl
    {

        public ManageStandardNotesView()
        {
            InitializeComponent();
        }

    }
}
