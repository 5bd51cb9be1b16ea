/*
 * Code-behind that loads the control's XAML layout through InitializeComponent and declares a
 * search event handler for that XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Infusion.SyneLin
{
    /// <summary>
    /// Interaction logic for ManageProductsView.xaml
    /// </summary>
    public partial class ManageProductsView : InfUserControl
    {
        public ManageProductsView()
        {
            InitializeComponent();
            
        }

        private void SearchTextBox_Search_1(object sender, RoutedEventArgs e)
        {
            
        }
    }
}
