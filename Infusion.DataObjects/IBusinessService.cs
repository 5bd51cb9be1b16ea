namespace Infusion.DataObjects
{
    /// <summary>
    /// The business server, as the view models call it: one member a need. Each area of the client
    /// declares its members in a part of its own (IBusinessService.*.cs).
    /// </summary>
    public partial interface IBusinessService
    {
        /// <summary>Signs the user in and locks the company for the session.</summary>
        DOUserSession Login(string userName, string password);

        /// <summary>Releases the company lock that the session holds.</summary>
        void ReleaseCompanyLock(DOUserSession session);
    }
}
