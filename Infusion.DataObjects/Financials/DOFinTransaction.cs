namespace Infusion.DataObjects.Financials
{
    using System;

    /// <summary>A posted general ledger transaction line.</summary>
    public class DOFinTransaction : DOBase
    {
        public DateTime TransactionDate { get; set; }

        /// <summary>The journal the line was posted in, e.g. "JNL0003".</summary>
        public string Reference { get; set; }

        public int AccountID { get; set; }

        public string AccountCode { get; set; }

        public string AccountName { get; set; }

        public double Debit { get; set; }

        public double Credit { get; set; }

        public string Notes { get; set; }
    }
}
