/*
 * Code-behind for the product transactions view; it only loads the XAML layout in its constructor.
 */
using System.Windows;
using System.Windows.Controls;

namespace Infusion.SyneLin
{
    /// <summary>
    /// Interaction logic for ProductTransactionsView.xaml
    /// </summary>
    public partial class ProductTransactionsView : InfUserControl
    {
        public ProductTransactionsView()
        {
            InitializeComponent();
        }
    }
}
