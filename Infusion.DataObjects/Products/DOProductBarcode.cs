namespace Infusion.DataObjects.Products
{
    /// <summary>A barcode printed on a product or on a pack of it.</summary>
    public class DOProductBarcode : DOBase
    {
        public string Barcode { get; set; }

        public DOProduct ProductObject { get; set; }

        /// <summary>How many units a scan of the barcode counts.</summary>
        public decimal PackQuantity { get; set; }
    }
}
