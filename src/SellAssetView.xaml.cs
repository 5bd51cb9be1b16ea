/*
 * User control whose code-behind only loads its XAML layout and registers no popup key.
 */
using Infusion.ViewModels.FixedAssetModule;
using System.Windows;


namespace Infusion.SyneLin
{
    /// <summary>
    /// Sell Asset
    /// </summary>
    public partial class SellAssetView : InfUserControl
    {
        public SellAssetView()
        {
            this.InitializeComponent();
        }
    }
}
