/*
 * Code-behind for a user control with no behaviour beyond loading its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using Cinch;
using Infusion.CommonUtilities;

namespace Infusion.SyneLin
{
    public partial class FinSetupView : InfUserControl
    {
        public FinSetupView()
        {
            InitializeComponent();
        }        
    }
}
