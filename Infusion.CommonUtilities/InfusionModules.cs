namespace Infusion.CommonUtilities
{
    /// <summary>The modules of the client, each with a colour of the user's choice.</summary>
    public enum InfusionModules
    {
        EMPLOYEES,
        SERVICES,
        FIXEDASSET,
        ACCOUNTING,
        CASHBOOK
    }
}
