namespace Infusion.SyneLin.Enums
{
    /// <summary>The client's Windows event log categories, cast to EventCategory when logged.</summary>
    public enum EventCategories : short
    {
        MEFBootstrapperError = 2
    }
}
