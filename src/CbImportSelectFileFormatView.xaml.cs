/*
 * Code-behind for a WPF user control whose constructor only loads the control's XAML-declared
 * elements.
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
    /// Interaction logic for CbImportSelectFileFormatView.xaml
    /// </summary>
    public partial class CbImportSelectFileFormatView : InfUserControl
    {
        /// <summary>
        /// Construction does nothing beyond InitializeComponent.
        /// </summary>
        public CbImportSelectFileFormatView()
        {
            this.InitializeComponent();
        }
    }
}
