namespace Infusion.DataObjects.Financials
{
    /// <summary>A line of a journal: an account debited or credited. A cleared amount is null.</summary>
    public class DOFinJournal : DOBase, IDOSequence
    {
        private double sequence;
        private int accountID;
        private double? debit;
        private double? credit;
        private string notes;

        /// <summary>The line's place in its journal.</summary>
        public double Sequence
        {
            get { return sequence; }
            set { SetField(ref sequence, value); }
        }

        /// <summary>The GL account of the line; 0 when none is chosen.</summary>
        public int AccountID
        {
            get { return accountID; }
            set { SetField(ref accountID, value); }
        }

        public double? Debit
        {
            get { return debit; }
            set { SetField(ref debit, value); }
        }

        public double? Credit
        {
            get { return credit; }
            set { SetField(ref credit, value); }
        }

        public string Notes
        {
            get { return notes; }
            set { SetField(ref notes, value); }
        }

        /// <summary>Whether the line carries an amount on either side.</summary>
        public bool HasAmount
        {
            get { return Debit.GetValueOrDefault() != 0 || Credit.GetValueOrDefault() != 0; }
        }

        /// <summary>Puts a signed amount on its side: above zero as the debit, below zero as the credit.</summary>
        public void SetAmount(double amount)
        {
            Debit = amount > 0 ? amount : (double?)null;
            Credit = amount < 0 ? -amount : (double?)null;
        }
    }
}
