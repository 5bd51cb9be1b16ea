using System.Windows.Controls;
namespace Infusion.SyneLin
{
    /// <summary>
    /// Interaction logic for ManageCustomersView.xaml
    /// </summary>
    public partial class ManageCustomersView : InfUserControl
    {
        /// <summary>
        /// No code-behind handlers; the view only loads its XAML markup.
        /// </summary>
        public ManageCustomersView()
        {
            InitializeComponent();
        }
    }
}
