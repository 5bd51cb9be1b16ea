/*
 * Registers a window under the popup key "FixedAsset.MissingAssetRecView" so it can be looked up
 * by name, and on a button click commits grid1's pending edit.
 */
using System.Windows;
using Cinch;
using Infusion.ViewModels;

namespace Infusion.SyneLin
{
    [PopupNameToViewLookupKeyMetadata("FixedAsset.MissingAssetRecView",
        typeof(MissingAssetRecView))]
    public partial class MissingAssetRecView : InfWindowBase
    {
        public MissingAssetRecView()
        {
            this.InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            grid1.CommitEdit();
        }
    }
}
