using System.Windows.Controls;

namespace Infusion.SyneLin
{
    /// <summary>
    /// Interaction logic for CbImportBankTransView.xaml
    /// </summary>
    public partial class CbImportBankTransView : InfUserControl
    {
        /// <summary>
        /// No code-behind handlers; the view only loads its XAML markup.
        /// </summary>
        public CbImportBankTransView()
        {
            InitializeComponent();
        }
    }
}
