namespace Infusion.DataObjects.Products
{
    using System;

    /// <summary>A line of a stock or sales document: quantity at a rate, its amount and tax.</summary>
    public class DOTransactionLine : DOBase
    {
        private string description;
        private decimal quantity;
        private decimal rate;
        private decimal cost;
        private decimal taxRate;
        private decimal amount;
        private decimal taxAmount;

        public string Description
        {
            get { return description; }
            set { SetField(ref description, value); }
        }

        public decimal Quantity
        {
            get { return quantity; }
            set { SetField(ref quantity, value); }
        }

        /// <summary>The unit rate charged.</summary>
        public decimal Rate
        {
            get { return rate; }
            set { SetField(ref rate, value); }
        }

        /// <summary>The unit cost of the product.</summary>
        public decimal Cost
        {
            get { return cost; }
            set { SetField(ref cost, value); }
        }

        /// <summary>Tax percentage of the line.</summary>
        public decimal TaxRate
        {
            get { return taxRate; }
            set { SetField(ref taxRate, value); }
        }

        public decimal Amount
        {
            get { return amount; }
            private set { SetField(ref amount, value); }
        }

        public decimal TaxAmount
        {
            get { return taxAmount; }
            private set { SetField(ref taxAmount, value); }
        }

        /// <summary>The amount is the quantity at the rate, the tax that amount at the tax rate.</summary>
        public virtual void Recalculate()
        {
            SetAmount(Quantity * Rate);
        }

        protected void SetAmount(decimal value)
        {
            Amount = Math.Round(value, 2, MidpointRounding.AwayFromZero);
            TaxAmount = Math.Round(Amount * TaxRate / 100, 2, MidpointRounding.AwayFromZero);
        }
    }

    /// <summary>A line of a stock document: a product by its code.</summary>
    public class DOStockTransactionLine : DOTransactionLine
    {
        private string productCode;

        public string ProductCode
        {
            get { return productCode; }
            set { SetField(ref productCode, value); }
        }
    }
}
