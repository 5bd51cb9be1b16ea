// Stand-in for the business server, run in process: it loads its data from the XML files in Data/
// beside it, keeps what the client saves for the run, and computes each answer from that data.
// Its sign-in accepts any non-empty user name. Each area's members are in InProcessServer.*.cs.
namespace BusinessServer
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.IO;
    using System.Xml.Linq;
    using Infusion.CommonUtilities.Exceptions;
    using Infusion.DataObjects;

    [Export(typeof(IBusinessService))]
    public partial class InProcessServer : IBusinessService
    {
        private readonly HashSet<string> companyLocks = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        public DOUserSession Login(string userName, string password)
        {
            if (string.IsNullOrWhiteSpace(userName))
            {
                throw new SecurityException("A user name is needed to sign in.");
            }

            companyLocks.Add(userName.Trim());
            return new DOUserSession(userName.Trim(), new DOUserPreferenceContext());
        }

        public void ReleaseCompanyLock(DOUserSession session)
        {
            companyLocks.Remove(session.UserName);
        }

        /// <summary>Whether the user holds the company lock (read by the tests of the client).</summary>
        public bool HoldsCompanyLock(string userName)
        {
            return companyLocks.Contains(userName);
        }

        /// <summary>The rows of the data file Data/{file}.xml, one element each.</summary>
        private static IEnumerable<XElement> LoadRows(string file)
        {
            string path = Path.Combine(Path.GetDirectoryName(typeof(InProcessServer).Assembly.Location), "Data", file + ".xml");
            return XDocument.Load(path).Root.Elements();
        }
    }
}
