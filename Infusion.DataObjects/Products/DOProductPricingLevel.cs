namespace Infusion.DataObjects.Products
{
    using System;

    /// <summary>
    /// A product's price at one price level: its pricing method, percentage, amount over cost and
    /// price, and which of the percentage and amount the user may edit.
    /// </summary>
    public class DOProductPricingLevel : DOBase
    {
        private int pricingMethodID;
        private bool useDefaults;
        private decimal percentage;
        private decimal amount;
        private decimal price;
        private bool percentageIsReadOnly;
        private bool amountIsReadOnly;

        public string PriceLevelName { get; set; }

        /// <summary>The price level's own percentage, used while UseDefaults is set.</summary>
        public decimal DefaultPercentage { get; set; }

        public int PricingMethodID
        {
            get { return pricingMethodID; }
            set { SetField(ref pricingMethodID, value); }
        }

        public bool UseDefaults
        {
            get { return useDefaults; }
            set { SetField(ref useDefaults, value); }
        }

        public decimal Percentage
        {
            get { return percentage; }
            set { SetField(ref percentage, value); }
        }

        /// <summary>The amount of the price over the cost.</summary>
        public decimal Amount
        {
            get { return amount; }
            set { SetField(ref amount, value); }
        }

        public decimal Price
        {
            get { return price; }
            set { SetField(ref price, value); }
        }

        /// <summary>The field the user changed last (Percentage, Amount or Price), which the next recalculation keeps.</summary>
        public string LastEditedField { get; set; }

        public bool PercentageIsReadOnly
        {
            get { return percentageIsReadOnly; }
            set { SetField(ref percentageIsReadOnly, value); }
        }

        public bool AmountIsReadOnly
        {
            get { return amountIsReadOnly; }
            set { SetField(ref amountIsReadOnly, value); }
        }

        /// <summary>
        /// Lets the user edit what the method prices by: the percentage of a markup or margin, the
        /// amount of an amount over cost; neither for a fixed price or no method.
        /// </summary>
        public void SetReadOnlyPriceLevelProps(DOProductPricingMethod method)
        {
            PercentageIsReadOnly = method == null || method.Basis == PricingBasis.Amount || method.Basis == PricingBasis.Price;
            AmountIsReadOnly = method == null || method.Basis != PricingBasis.Amount;
        }

        /// <summary>A level on the price level's defaults takes neither a percentage nor an amount.</summary>
        public void SetReadOnlyBasedOnUseDefault()
        {
            if (UseDefaults)
            {
                PercentageIsReadOnly = true;
                AmountIsReadOnly = true;
            }
        }

        /// <summary>
        /// Works out the price, amount and percentage from the cost. The field last edited is kept and
        /// the others follow from it; without one, the method's basis is kept; on defaults, the price
        /// level's percentage. A percentage is a margin on price for a margin method, else a markup on
        /// cost; a margin of 100% or more has no price, so the price is kept then.
        /// </summary>
        public void Recalculate(DOProductPricingMethod method, decimal cost)
        {
            bool margin = method != null && method.Basis == PricingBasis.Margin;
            string field = LastEditedField;
            if (UseDefaults)
            {
                Percentage = DefaultPercentage;
                field = "Percentage";
            }
            else if (field != "Percentage" && field != "Amount" && field != "Price")
            {
                field = method == null || method.Basis == PricingBasis.Price ? "Price"
                    : method.Basis == PricingBasis.Amount ? "Amount" : "Percentage";
            }

            if (field == "Percentage" && margin && Percentage >= 100)
            {
                field = "Price";
            }

            if (field == "Percentage")
            {
                Price = Round(margin ? cost * 100 / (100 - Percentage) : cost * (100 + Percentage) / 100);
            }
            else if (field == "Amount")
            {
                Price = cost + Amount;
            }

            Amount = Price - cost;
            if (field != "Percentage")
            {
                decimal basis = margin ? Price : cost;
                Percentage = basis == 0 ? 0 : Round(Amount * 100 / basis);
            }
        }

        private static decimal Round(decimal value)
        {
            return Math.Round(value, 2, MidpointRounding.AwayFromZero);
        }
    }
}
