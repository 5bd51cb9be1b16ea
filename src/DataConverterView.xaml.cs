/*
 * Code-behind for a plain WPF UserControl; the constructor only loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace Infusion.SyneLin
{
    public partial class DataConverterView : UserControl
    {
        public DataConverterView()
        {
            InitializeComponent();
        }

    }
}
