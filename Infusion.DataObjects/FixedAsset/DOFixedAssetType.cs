namespace Infusion.DataObjects.FixedAsset
{
    using System.Collections.ObjectModel;

    /// <summary>
    /// An asset type, a row of the asset-type tree. ParentID 0 is top level; a top-level type
    /// carries the three GL accounts its assets post to.
    /// </summary>
    public class DOFixedAssetType : DOBase, IDOSequence
    {
        private int fixedAssetTypeID;
        private string description;
        private int parentID;
        private double sequence;
        private string assetGLID;
        private string accumDepGLID;
        private string expenseDepGLID;

        public DOFixedAssetType()
        {
            Children = new ObservableCollection<DOFixedAssetType>();
        }

        public int FixedAssetTypeID
        {
            get { return fixedAssetTypeID; }
            set { SetField(ref fixedAssetTypeID, value); }
        }

        public string Description
        {
            get { return description; }
            set { SetField(ref description, value); }
        }

        public int ParentID
        {
            get { return parentID; }
            set { SetField(ref parentID, value); }
        }

        public double Sequence
        {
            get { return sequence; }
            set { SetField(ref sequence, value); }
        }

        /// <summary>The asset (cost) account.</summary>
        public string AssetGLID
        {
            get { return assetGLID; }
            set { SetField(ref assetGLID, value); }
        }

        /// <summary>The accumulated depreciation account.</summary>
        public string AccumDepGLID
        {
            get { return accumDepGLID; }
            set { SetField(ref accumDepGLID, value); }
        }

        /// <summary>The depreciation expense account.</summary>
        public string ExpenseDepGLID
        {
            get { return expenseDepGLID; }
            set { SetField(ref expenseDepGLID, value); }
        }

        /// <summary>The parent in the client's tree; null at top level.</summary>
        public DOFixedAssetType ParentType { get; set; }

        /// <summary>The sub-types in the client's tree, in Sequence order.</summary>
        public ObservableCollection<DOFixedAssetType> Children { get; private set; }
    }
}
