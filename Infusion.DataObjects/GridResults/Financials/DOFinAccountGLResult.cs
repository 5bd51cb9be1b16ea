namespace Infusion.DataObjects.GridResults.Financials
{
    using Infusion.CommonUtilities;

    /// <summary>A general ledger account as the financial screens list it, with its balance.</summary>
    public class DOFinAccountGLResult : DOBase
    {
        private double newBalance;

        public int AccountID { get; set; }

        public string AccountCode { get; set; }

        public string AccountName { get; set; }

        public FinancialObjectType FinObjectTypeID { get; set; }

        /// <summary>On a closing stock account: the id of its opening stock account; else 0.</summary>
        public int ClosingInventoryAccountID { get; set; }

        /// <summary>The balance as at the screen's date: debits less credits.</summary>
        public double Balance { get; set; }

        /// <summary>The balance the user enters in its place; starts as Balance.</summary>
        public double NewBalance
        {
            get { return newBalance; }
            set { SetField(ref newBalance, value); }
        }
    }
}
