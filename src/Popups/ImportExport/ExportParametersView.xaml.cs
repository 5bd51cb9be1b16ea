/*
 * Window shown as popup "Admin.ExportParametersView"; its code only maps that key to the type and
 * loads the XAML.
 */
using System.Windows;
using System.Windows.Controls;
using Cinch;

namespace Infusion.SyneLin.Popups.ImportExport
{
    [PopupNameToViewLookupKeyMetadata("Admin.ExportParametersView", typeof(ExportParametersView))] 
    public partial class ExportParametersView : InfWindowBase
    {
        public ExportParametersView()
        {
            InitializeComponent();
        }
    }
}
