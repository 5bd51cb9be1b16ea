using System.Windows;
using System.Windows.Controls;
using Infusion.CommonUtilities;
using Telerik.Windows.Controls;
using Infusion.DataObjects;
using Infusion.ViewModels;

using Infusion.CommonUtilities.WPF.Filters;
using Infusion.CommonUtilities.WPF.FilterExtensions;
using Infusion.CommonUtilities.WPF.TypeEditors;
using Infusion.DataObjects.GridResults;
using Infusion.DataObjects.Financials;
using Infusion.DataObjects.GridResults.Financials;
using Infusion.DataObjects.Contacts;
using Infusion.DataObjects.GridResults.Contacts;
using Infusion.DataObjects.Admin;
using Infusion.DataObjects.GridResults.Admin;
using Infusion.DataObjects.Medical;
using Infusion.DataObjects.GridResults.Medical;
using Infusion.DataObjects.Security;
using Infusion.DataObjects.GridResults.Security;
using Telerik.Windows.Controls.GridView;

namespace Infusion.SyneLin
{
    public partial class ManageStandardNotesView : InfUserControl
    {

        /// <summary>
        /// Only builds the XAML layout. Unlike the opening balance screens, this code-behind
        /// subscribes to no grid events and adds no handlers.
        /// </summary>
        public ManageStandardNotesView()
        {
            InitializeComponent();
        }

    }
}
