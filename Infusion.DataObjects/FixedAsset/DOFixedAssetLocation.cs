namespace Infusion.DataObjects.FixedAsset
{
    using System.Collections.ObjectModel;

    /// <summary>Where assets are kept, a row of the location tree. ParentID 0 is top level.</summary>
    public class DOFixedAssetLocation : DOBase, IDOSequence
    {
        private int fixedAssetLocationID;
        private string description;
        private int parentID;
        private double sequence;

        public DOFixedAssetLocation()
        {
            Children = new ObservableCollection<DOFixedAssetLocation>();
        }

        public int FixedAssetLocationID
        {
            get { return fixedAssetLocationID; }
            set { SetField(ref fixedAssetLocationID, value); }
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

        /// <summary>The parent in the client's tree; null at top level.</summary>
        public DOFixedAssetLocation ParentLocation { get; set; }

        /// <summary>The locations within this one in the client's tree, in Sequence order.</summary>
        public ObservableCollection<DOFixedAssetLocation> Children { get; private set; }
    }
}
