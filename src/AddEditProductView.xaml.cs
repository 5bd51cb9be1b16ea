/*
 * Code-behind whose only work is loading the control's XAML-defined layout through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace Infusion.SyneLin
{
    /// <summary>
    /// Interaction logic for AddEditProductView.xaml
    /// </summary>
    public partial class AddEditProductView : InfUserControl
    {
        public AddEditProductView()
        {
            InitializeComponent();
        }
    }
}
