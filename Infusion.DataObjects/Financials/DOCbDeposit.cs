namespace Infusion.DataObjects.Financials
{
    using System;

    /// <summary>A receipt waiting to be banked; tagged when it goes into today's deposit.</summary>
    public class DOCbDeposit : DOBase
    {
        private bool isTagged;

        public DateTime ReceiptDate { get; set; }

        public string Reference { get; set; }

        public string Payer { get; set; }

        /// <summary>Cash, cheque, ...</summary>
        public string PaymentType { get; set; }

        public double Amount { get; set; }

        public bool IsTagged
        {
            get { return isTagged; }
            set { SetField(ref isTagged, value); }
        }
    }
}
