using System.Windows.Controls;

namespace Infusion.SyneLin
{
    /// <summary>
    /// Interaction logic for CbImportCodeToView.xaml
    /// </summary>
    public partial class CbImportCodeToView : InfUserControl
    {
        /// <summary>
        /// No code-behind handlers; the view only loads its XAML markup.
        /// </summary>
        public CbImportCodeToView()
        {
            InitializeComponent();
        }
    }
}
