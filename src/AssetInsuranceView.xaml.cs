/*
 * Code-behind for a user control; construction just runs InitializeComponent on its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using Cinch;

namespace Infusion.SyneLin
{
    public partial class AssetInsuranceView : InfUserControl
    {
        public AssetInsuranceView()
        {
            InitializeComponent();
        }

    }
}
