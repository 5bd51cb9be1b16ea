namespace Infusion.DataObjects
{
    using System;
    using System.Collections.Generic;
    using Infusion.DataObjects.FixedAsset;

    /// <summary>The fixed-asset register: asset types and locations, assets, labels and reconciliations.</summary>
    public partial interface IBusinessService
    {
        /// <summary>Every asset type, flat; ParentID links them into a tree.</summary>
        List<DOFixedAssetType> GetFixedAssetTypes();

        /// <summary>Stores the Sequence and ParentID of each type given.</summary>
        void SaveFixedAssetTypeOrder(IList<DOFixedAssetType> assetTypes);

        /// <summary>Every location, flat; ParentID links them into a tree.</summary>
        List<DOFixedAssetLocation> GetFixedAssetLocations();

        /// <summary>Stores the Sequence and ParentID of each location given.</summary>
        void SaveFixedAssetLocationOrder(IList<DOFixedAssetLocation> locations);

        /// <summary>The assets whose code, description, type or location contains the text (all when blank).</summary>
        List<DOFixedAsset> SearchFixedAssets(string searchText);

        DOFixedAsset GetFixedAsset(int fixedAssetID);

        /// <summary>Adds the asset (FixedAssetID 0) or updates it; a code used by another asset is refused.</summary>
        void SaveFixedAsset(DOFixedAsset asset);

        /// <summary>A label row per asset: one label for an asset not yet labelled, none for the rest.</summary>
        List<DOFixedAssetLabel> GetFixedAssetLabels();

        /// <summary>Prints the labels asked for; returns how many were printed.</summary>
        int PrintFixedAssetLabels(IList<DOFixedAssetLabel> labels);

        /// <summary>The assets kept at the location or any location within it.</summary>
        List<DOFixedAsset> GetFixedAssetsAtLocation(int fixedAssetLocationID);

        /// <summary>Records a count: found assets are seen on the date, the others are marked missing.</summary>
        void SaveAssetReconciliation(DateTime reconciliationDate, IList<DOFixedAssetRecLine> lines);
    }
}
