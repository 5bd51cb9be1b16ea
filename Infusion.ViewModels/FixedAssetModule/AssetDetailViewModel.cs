namespace Infusion.ViewModels.FixedAssetModule
{
    using System;
    using System.Collections.Generic;
    using Cinch;
    using Infusion.DataObjects.FixedAsset;

    /// <summary>
    /// The detail form of an asset (AssetDetailView): a new one (AddMode) or one of the register
    /// (EditMode, its code fixed). Save and Cancel close it (CloseRequest true / false).
    /// </summary>
    public class AssetDetailViewModel : InfViewModelBase
    {
        /// <summary>A new asset.</summary>
        public AssetDetailViewModel()
        {
            CurrentViewMode = ViewMode.AddMode;
            Asset = new DOFixedAsset();
            Initialise();
        }

        /// <summary>The asset of the register with the id.</summary>
        public AssetDetailViewModel(int fixedAssetID)
        {
            CurrentViewMode = ViewMode.EditMode;
            Asset = Server.GetFixedAsset(fixedAssetID);
            Initialise();
        }

        public DOFixedAsset Asset { get; private set; }

        public List<DOFixedAssetType> AssetTypes { get; private set; }

        public List<DOFixedAssetLocation> AssetLocations { get; private set; }

        /// <summary>An asset's code is entered when it is added, and not changed after.</summary>
        public bool IsCodeReadOnly
        {
            get { return CurrentViewMode != ViewMode.AddMode; }
        }

        public SimpleCommand<object, object> SaveCommand { get; private set; }

        public SimpleCommand<object, object> CancelCommand { get; private set; }

        private void Initialise()
        {
            AssetTypes = Server.GetFixedAssetTypes();
            AssetLocations = Server.GetFixedAssetLocations();
            SaveCommand = new SimpleCommand<object, object>(x => Save());
            CancelCommand = new SimpleCommand<object, object>(x => OnCloseActivePopUp(false));
        }

        private void Save()
        {
            Server.SaveFixedAsset(Asset);
            OnCloseActivePopUp(true);
        }
    }
}
