namespace Infusion.DataObjects.FixedAsset
{
    using System;

    /// <summary>An asset of the fixed-asset register.</summary>
    public class DOFixedAsset : DOBase
    {
        private int fixedAssetID;
        private string assetCode;
        private string description;
        private int fixedAssetTypeID;
        private int fixedAssetLocationID;
        private bool isMissing;
        private DateTime? lastSeenDate;

        public int FixedAssetID
        {
            get { return fixedAssetID; }
            set { SetField(ref fixedAssetID, value); }
        }

        public string AssetCode
        {
            get { return assetCode; }
            set { SetField(ref assetCode, value); }
        }

        public string Description
        {
            get { return description; }
            set { SetField(ref description, value); }
        }

        public int FixedAssetTypeID
        {
            get { return fixedAssetTypeID; }
            set { SetField(ref fixedAssetTypeID, value); }
        }

        public int FixedAssetLocationID
        {
            get { return fixedAssetLocationID; }
            set { SetField(ref fixedAssetLocationID, value); }
        }

        /// <summary>Not found at its location by the last reconciliation.</summary>
        public bool IsMissing
        {
            get { return isMissing; }
            set { SetField(ref isMissing, value); }
        }

        /// <summary>The date of the last reconciliation that found it.</summary>
        public DateTime? LastSeenDate
        {
            get { return lastSeenDate; }
            set { SetField(ref lastSeenDate, value); }
        }

        /// <summary>The type's description, filled in by the server.</summary>
        public string AssetTypeDescription { get; set; }

        /// <summary>The location's description, filled in by the server.</summary>
        public string LocationDescription { get; set; }
    }
}
