using System.Windows;
using System.Windows.Controls;

namespace Infusion.SyneLin
{
    /// <summary>
    /// Interaction logic for ReportView.xaml
    /// </summary>
    public partial class ReportView : InfUserControl
    {
        /// <summary>
        /// Only loads the XAML layout; this code-behind adds no other logic.
        /// </summary>
        public ReportView()
        {
            InitializeComponent();
        }
    }
}
