namespace Infusion.DataObjects.Sales
{
    using Infusion.DataObjects.Products;

    /// <summary>A customer and the price level its prices come from.</summary>
    public class DOCustomer : DOBase
    {
        public string CustomerCode { get; set; }

        public string Name { get; set; }

        public string PriceLevel { get; set; }
    }

    /// <summary>One choice of a pick list: a code, its description and the value it brings (a rate or price).</summary>
    public class DOPickListItem : DOBase
    {
        public DOPickListItem(string code, string description, decimal value)
        {
            Code = code;
            Description = description;
            Value = value;
        }

        public string Code { get; private set; }

        public string Description { get; private set; }

        public decimal Value { get; private set; }
    }

    /// <summary>What a sales line charges for.</summary>
    public enum SalesLineType
    {
        None,
        Product,
        GLAccount,
        Misc,
        Note
    }

    /// <summary>A line of an invoice or quote: a product, GL account, misc charge or note, with its discount, weight and cubic.</summary>
    public class DOSalesLine : DOTransactionLine
    {
        private string code;
        private SalesLineType lineType;
        private decimal discountPercent;

        /// <summary>The product code, GL account code, MISC or NOTE.</summary>
        public string Code
        {
            get { return code; }
            set { SetField(ref code, value); }
        }

        public SalesLineType LineType
        {
            get { return lineType; }
            set { SetField(ref lineType, value); }
        }

        public decimal DiscountPercent
        {
            get { return discountPercent; }
            set { SetField(ref discountPercent, value); }
        }

        /// <summary>Weight of one unit, in kg.</summary>
        public decimal Weight { get; set; }

        /// <summary>Volume of one unit, in cubic metres.</summary>
        public decimal Cubic { get; set; }

        /// <summary>The quantity at the rate, less the discount.</summary>
        public override void Recalculate()
        {
            SetAmount(Quantity * Rate * (100 - DiscountPercent) / 100);
        }
    }
}
