namespace Infusion.DataObjects.Products
{
    /// <summary>What a pricing method holds fixed when the cost changes.</summary>
    public enum PricingBasis
    {
        /// <summary>A percentage added to the cost.</summary>
        Markup,

        /// <summary>A percentage of the price that is profit.</summary>
        Margin,

        /// <summary>An amount added to the cost.</summary>
        Amount,

        /// <summary>A fixed price.</summary>
        Price
    }

    /// <summary>A way of pricing a product at a price level.</summary>
    public class DOProductPricingMethod : DOBase
    {
        public int ProductPricingMethodID { get; set; }

        public string Description { get; set; }

        public PricingBasis Basis { get; set; }
    }
}
