/*
 * Code-behind for an emergency contact details view; construction only loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Infusion.SyneLin
{
    /// <summary>
    /// Interaction logic for StaffEmergencyContactDetailsView.xaml
    /// </summary>
    public partial class StaffEmergencyContactDetailsView : InfUserControl
    {
        public StaffEmergencyContactDetailsView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Takes no action when the selection changes.
        /// </summary>
        private void country_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
    }
}
