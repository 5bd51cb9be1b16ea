using System.Windows;
using System.Windows.Controls;

namespace Infusion.SyneLin
{
    /// <summary>
    /// Interaction logic for LabelPrintView.xaml
    /// </summary>
    public partial class LabelPrintView : InfUserControl
    {
        /// <summary>
        /// Only loads the XAML layout; this code-behind adds no other logic.
        /// </summary>
        public LabelPrintView()
        {
            InitializeComponent();
        }
    }
}
