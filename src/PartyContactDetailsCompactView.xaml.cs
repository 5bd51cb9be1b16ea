/*
 * Code-behind for a compact contact-details user control that derives from InfUserControl; its
 * constructor loads the layout defined in its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using Infusion.CommonUtilities;
using System.ComponentModel;

namespace Infusion.SyneLin
{
    public partial class PartyContactDetailsCompactView : InfUserControl 
    {
        public PartyContactDetailsCompactView()
        {
            InitializeComponent();

            if (DesignerProperties.GetIsInDesignMode(this))
            { }
        }

        private void country_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
          
        }
    }
}
