/*
 * Builds the shared sequence-ordered tree from the server's asset types by mapping its abstract
 * steps onto DOFixedAssetType's FixedAssetTypeID, ParentID, ParentType and Children. The
 * constructor loads at once, so the tree is filled and the expand message sent as soon as the view
 * model is created. Two mediator sinks pass the view's drag-and-drop messages on to the base's
 * Reorder and Resequence.
 */
namespace Infusion.ViewModels.FixedAssetModule
{
    using System.Collections.Generic;
    using Cinch;
    using Infusion.DataObjects;
    using Infusion.DataObjects.FixedAsset;
    using MEFedMVVM.ViewModelLocator;

    /// <summary>The asset-type tree (AssetTypeView), rearranged by drag and drop.</summary>
    [ExportViewModel("AssetTypeViewModel")]
    public class AssetTypeViewModel : AssetTreeViewModel<DOFixedAssetType>
    {
        public AssetTypeViewModel()
            : base("FixedAsset.AssetTypesExpand")
        {
            DisplayName = "Asset Types";
            // Runs after the base constructor has stored the expand message, which Load sends once
            // the tree is built.
            Load();
        }

        protected override List<DOFixedAssetType> LoadRows()
        {
            return Server.GetFixedAssetTypes();
        }

        protected override void SaveOrder(List<DOFixedAssetType> rows)
        {
            Server.SaveFixedAssetTypeOrder(rows);
        }

        protected override int IdOf(DOFixedAssetType item)
        {
            return item.FixedAssetTypeID;
        }

        protected override int ParentIdOf(DOFixedAssetType item)
        {
            return item.ParentID;
        }

        protected override DOFixedAssetType ParentOf(DOFixedAssetType item)
        {
            return item.ParentType;
        }

        protected override void SetParent(DOFixedAssetType item, DOFixedAssetType parent)
        {
            // A null parent marks a top-level type; Load and Reorder both rely on it to choose
            // TopLevel as the sibling list.
            item.ParentType = parent;
        }

        protected override IList<DOFixedAssetType> ChildrenOf(DOFixedAssetType item)
        {
            return item.Children;
        }

        /// <summary>
        /// The message carries the dragged type with its new ParentID and Sequence already set by
        /// the view.
        /// </summary>
        [MediatorMessageSink("FixedAsset.ReorderAssetTypes")]
        private void ReorderAssetTypes(IDOSequence assetType)
        {
            Reorder(assetType);
        }

        [MediatorMessageSink("FixedAsset.ResequenceAssetTypes")]
        private void ResequenceAssetTypes(List<DOFixedAssetType> assetTypes)
        {
            Resequence(assetTypes);
        }
    }
}
