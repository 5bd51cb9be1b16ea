/*
 * Registers this window with the Cinch popup lookup under the key
 * "FixedAsset.StartReconciliationView"; beyond that, its code only loads the XAML layout.
 */
using System.Windows;
using Cinch;
using Infusion.ViewModels.FixedAssetModule;

namespace Infusion.SyneLin.Popups.FixedAsset
{
    [PopupNameToViewLookupKeyMetadata("FixedAsset.StartReconciliationView",
        typeof(StartAssetReconciliationView))]
    public partial class StartAssetReconciliationView : InfWindowBase
    {
        public StartAssetReconciliationView()
        {
            InitializeComponent();
        }
    }
}
