/*
 * Code-behind that only loads the warranty view's XAML through InitializeComponent and adds no
 * behaviour of its own.
 */
using System.Windows;
using System.Windows.Controls;
using Cinch;
using Infusion.ViewModels;
using Infusion.DataObjects;
using System.Windows.Threading;
using Telerik.Windows.Controls;
using Infusion.DataObjects.FixedAsset;

namespace Infusion.SyneLin
{
    public partial class AssetWarrantyView : InfUserControl
    {
        public AssetWarrantyView()
        {
            this.InitializeComponent();                   
        }
	}
}
