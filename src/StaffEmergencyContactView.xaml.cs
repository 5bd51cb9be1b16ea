/*
 * Code-behind for a staff emergency contact view; construction loads its XAML and nothing more.
 */
using System.Windows;
using System.Windows.Controls;

namespace Infusion.SyneLin
{
    /// <summary>
    /// Interaction logic for StaffEmergencyContactView.xaml
    /// </summary>
    public partial class StaffEmergencyContactView : InfUserControl
    {
        public StaffEmergencyContactView()
        {
            InitializeComponent();
        }

    }
}
