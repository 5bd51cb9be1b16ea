namespace Infusion.DataObjects.FixedAsset
{
    /// <summary>A row of an asset reconciliation: an asset of the counted location, and whether it was found.</summary>
    public class DOFixedAssetRecLine : DOBase
    {
        private bool isFound;

        public DOFixedAsset FixedAsset { get; set; }

        public bool IsFound
        {
            get { return isFound; }
            set { SetField(ref isFound, value); }
        }
    }
}
