namespace Infusion.CommonUtilities
{
    /// <summary>The documents numbered from a sequence of their own; each has its next number.</summary>
    public enum AuditNumType
    {
        Invoice,
        Quote,
        Receipt,
        Journal,
        FixedAsset
    }
}
