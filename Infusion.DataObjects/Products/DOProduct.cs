namespace Infusion.DataObjects.Products
{
    /// <summary>A stocked product, with its latest costs and what a line of it weighs and takes up.</summary>
    public class DOProduct : DOBase
    {
        private string productCode;
        private string description;
        private decimal latestPurchaseCost;
        private decimal latestShippingCost;
        private decimal taxRate;
        private decimal weight;
        private decimal cubic;

        public string ProductCode
        {
            get { return productCode; }
            set { SetField(ref productCode, value); }
        }

        public string Description
        {
            get { return description; }
            set { SetField(ref description, value); }
        }

        public decimal LatestPurchaseCost
        {
            get { return latestPurchaseCost; }
            set { SetField(ref latestPurchaseCost, value); }
        }

        public decimal LatestShippingCost
        {
            get { return latestShippingCost; }
            set { SetField(ref latestShippingCost, value); }
        }

        /// <summary>The landed cost of one unit: purchase plus shipping.</summary>
        public decimal Cost
        {
            get { return LatestPurchaseCost + LatestShippingCost; }
        }

        /// <summary>Tax percentage charged on a sale of the product.</summary>
        public decimal TaxRate
        {
            get { return taxRate; }
            set { SetField(ref taxRate, value); }
        }

        /// <summary>Weight of one unit, in kg.</summary>
        public decimal Weight
        {
            get { return weight; }
            set { SetField(ref weight, value); }
        }

        /// <summary>Volume of one unit, in cubic metres.</summary>
        public decimal Cubic
        {
            get { return cubic; }
            set { SetField(ref cubic, value); }
        }
    }
}
