/*
 * Fills in the hooks of the generic AssetTreeViewModel for locations. They say where the rows come
 * from, how their order is saved, and how a location's id, parent id, parent object and children
 * are read and its parent set. Drag-and-drop messages from the view arrive through two mediator
 * sinks and go straight to the base class's Reorder and Resequence.
 */
namespace Infusion.ViewModels.FixedAssetModule
{
    using System.Collections.Generic;
    using Cinch;
    using Infusion.DataObjects;
    using Infusion.DataObjects.FixedAsset;
    using MEFedMVVM.ViewModelLocator;

    /// <summary>The location tree (AssetLocationView), rearranged by drag and drop.</summary>
    [ExportViewModel("AssetLocationViewModel")]
    public class AssetLocationViewModel : AssetTreeViewModel<DOFixedAssetLocation>
    {
        public AssetLocationViewModel()
            : base("FixedAsset.AssetLocationsExpand")
        {
            DisplayName = "Asset Locations";
            Load();
        }

        protected override List<DOFixedAssetLocation> LoadRows()
        {
            return Server.GetFixedAssetLocations();
        }

        protected override void SaveOrder(List<DOFixedAssetLocation> rows)
        {
            Server.SaveFixedAssetLocationOrder(rows);
        }

        protected override int IdOf(DOFixedAssetLocation item)
        {
            return item.FixedAssetLocationID;
        }

        /// <summary>
        /// The parent is available two ways: ParentIdOf reads it as an id, while ParentOf returns
        /// the object.
        /// </summary>
        protected override int ParentIdOf(DOFixedAssetLocation item)
        {
            return item.ParentID;
        }

        protected override DOFixedAssetLocation ParentOf(DOFixedAssetLocation item)
        {
            return item.ParentLocation;
        }

        protected override void SetParent(DOFixedAssetLocation item, DOFixedAssetLocation parent)
        {
            item.ParentLocation = parent;
        }

        protected override IList<DOFixedAssetLocation> ChildrenOf(DOFixedAssetLocation item)
        {
            return item.Children;
        }

        /// <summary>
        /// One message carries the single moved location; the other carries a list of locations.
        /// </summary>
        [MediatorMessageSink("FixedAsset.ReorderAssetLocations")]
        private void ReorderAssetLocations(IDOSequence location)
        {
            Reorder(location);
        }

        [MediatorMessageSink("FixedAsset.ResequenceAssetLocations")]
        private void ResequenceAssetLocations(List<DOFixedAssetLocation> locations)
        {
            Resequence(locations);
        }
    }
}
