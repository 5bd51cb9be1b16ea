namespace Infusion.DataObjects.Financials
{
    /// <summary>A tax group; amounts coded to it include tax at its rate.</summary>
    public class DOFinTaxGroup : DOBase
    {
        public int TaxGroupID { get; set; }

        public string TaxGroupCode { get; set; }

        /// <summary>The tax rate in percent, e.g. 15.</summary>
        public decimal Rate { get; set; }
    }

    /// <summary>A general ledger account that lines are coded to.</summary>
    public class DOFinGLAccount : DOBase
    {
        public int AccountID { get; set; }

        public string AccountCode { get; set; }

        public string AccountName { get; set; }

        /// <summary>The tax group a line coded to this account gets unless another is chosen.</summary>
        public int DefaultTaxGroupID { get; set; }
    }

    /// <summary>A bank account whose statement lines are entered and reconciled.</summary>
    public class DOFinBankAccount : DOBase
    {
        public int BankAccountID { get; set; }

        public string BankAccountName { get; set; }

        public string CurrencyCode { get; set; }

        /// <summary>The balance the reconciliation starts from.</summary>
        public double OpeningBankRecBal { get; set; }
    }

    /// <summary>A bank account as the selection lists show it.</summary>
    public class DOFinBankAccountResult : DOBase
    {
        public DOFinBankAccount BankAccount { get; set; }

        public override string ToString()
        {
            return string.Format("{0} ({1})", BankAccount.BankAccountName, BankAccount.CurrencyCode);
        }
    }
}
