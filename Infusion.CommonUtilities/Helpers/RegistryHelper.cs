namespace Infusion.CommonUtilities.Helpers
{
    using Microsoft.Win32;

    public static class RegistryHelper
    {
        /// <summary>The value under the key's sub key; null when the sub key or the value is absent.</summary>
        public static object ReadRegistryKeyValue(RegistryKey root, string subKey, string valueName)
        {
            using (RegistryKey key = root.OpenSubKey(subKey))
            {
                return key == null ? null : key.GetValue(valueName);
            }
        }
    }
}
