/*
 * Code-behind for a WPF user control; construction only loads the layout declared in XAML.
 */
using Infusion.WpfCustomControls;
using System.Windows;
using Cinch;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Controls.Input;

namespace Infusion.SyneLin
{
    /// <summary>
    /// Interaction logic for CbImportGeneralView.xaml
    /// </summary>
    public partial class CbImportGeneralView : InfUserControl
    {
        /// <summary>
        /// Loads the XAML markup through InitializeComponent; nothing else happens here.
        /// </summary>
        public CbImportGeneralView()
        {
            this.InitializeComponent();
        }
    }
}
