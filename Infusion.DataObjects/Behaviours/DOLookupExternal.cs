namespace Infusion.DataObjects
{
    /// <summary>A value of a user-kept lookup list (its collection type), shown in Sequence order.</summary>
    public class DOLookupExternal : DOBase, IDOSequence
    {
        private string description;
        private double sequence;

        public int Id { get; set; }

        public string Description
        {
            get { return description; }
            set { SetField(ref description, value); }
        }

        public double Sequence
        {
            get { return sequence; }
            set { SetField(ref sequence, value); }
        }
    }
}
