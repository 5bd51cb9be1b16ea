using System.Windows;
using System.Windows.Controls;

namespace Infusion.SyneLin
{
    /// <summary>
    /// Interaction logic for LoginView.xaml
    /// </summary>
    public partial class LoginView : InfUserControl
    {
        /// <summary>
        /// InitializeComponent loads the XAML; named elements are null until it has run.
        /// </summary>
        public LoginView()
        {
            InitializeComponent();
        }
    }
}
