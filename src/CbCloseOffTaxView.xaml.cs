using System.Windows.Controls;


namespace Infusion.SyneLin
{
    /// <summary>
    /// Interaction logic for CbCloseOffTaxView.xaml
    /// </summary>
    public partial class CbCloseOffTaxView : InfUserControl
    {
        /// <summary>
        /// No code-behind handlers; the view only loads its XAML markup.
        /// </summary>
        public CbCloseOffTaxView()
        {
            InitializeComponent();
        }
    }
}
