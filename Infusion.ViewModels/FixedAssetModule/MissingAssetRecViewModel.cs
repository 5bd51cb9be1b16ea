namespace Infusion.ViewModels.FixedAssetModule
{
    using System.Collections.ObjectModel;
    using Cinch;
    using Infusion.DataObjects.FixedAsset;

    /// <summary>
    /// The assets a reconciliation did not find (popup FixedAsset.MissingAssetRecView). Any found
    /// on a second look can still be ticked; Confirm records the count.
    /// </summary>
    public class MissingAssetRecViewModel : InfViewModelBase
    {
        public MissingAssetRecViewModel()
        {
            DisplayName = "Missing Assets";
            ConfirmCommand = new SimpleCommand<object, object>(x => OnCloseActivePopUp(true));
        }

        public ObservableCollection<DOFixedAssetRecLine> MissingAssets { get; set; }

        public SimpleCommand<object, object> ConfirmCommand { get; private set; }
    }
}
