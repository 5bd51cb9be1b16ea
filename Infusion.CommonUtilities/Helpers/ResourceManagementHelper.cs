namespace Infusion.CommonUtilities.Helpers
{
    using System.Runtime.InteropServices;
    using System.Text;

    public static class ResourceManagementHelper
    {
        /// <summary>
        /// The path with a mapped network drive replaced by the share it maps (Z:\Mail becomes
        /// \\server\share\Mail), so that other machines can reach it. Any other path comes back as given.
        /// </summary>
        public static string GetUNCPath(string path)
        {
            if (string.IsNullOrEmpty(path) || path.Length < 2 || path[1] != ':')
            {
                return path;
            }

            var remoteName = new StringBuilder(260);
            int length = remoteName.Capacity;
            if (WNetGetConnection(path.Substring(0, 2), remoteName, ref length) != 0)
            {
                // Not a network drive.
                return path;
            }

            return remoteName.ToString().TrimEnd('\\') + path.Substring(2);
        }

        [DllImport("mpr.dll", CharSet = CharSet.Unicode)]
        private static extern int WNetGetConnection(string localName, StringBuilder remoteName, ref int length);
    }
}
