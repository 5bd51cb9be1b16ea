/*
 * Code-behind for a WPF user control whose constructor only loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace Infusion.SyneLin
{
    public partial class AddEditLookupExternalView : InfUserControl
    {
        public AddEditLookupExternalView()
        {
            InitializeComponent();
        }
    }
}
