namespace Infusion.DataObjects.FixedAsset
{
    /// <summary>A row of the label list: an asset and how many labels to print for it.</summary>
    public class DOFixedAssetLabel : DOBase
    {
        public DOFixedAsset FixedAsset { get; set; }

        public DOLabelQuantity LabelQuantity { get; set; }
    }

    /// <summary>How many labels to print.</summary>
    public class DOLabelQuantity : DOBase
    {
        private int quantity;

        public int Quantity
        {
            get { return quantity; }
            set { SetField(ref quantity, value); }
        }
    }
}
