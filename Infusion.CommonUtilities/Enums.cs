namespace Infusion.CommonUtilities
{
    /// <summary>A Windows event log category.</summary>
    public enum EventCategory : short
    {
        General = 1
    }

    /// <summary>The kind of value a custom field holds, which picks its editor.</summary>
    public enum CustomFieldType
    {
        AlphaNumeric,
        Numeric,
        Date,
        TickBox,
        Currency
    }
}
