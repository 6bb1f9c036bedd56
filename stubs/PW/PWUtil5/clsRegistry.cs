// Stand-in for the maker's PWUtil5 library: settings stored in the Windows registry.
using Microsoft.Win32;

namespace PWUtil5
{
    /// <summary>
    /// Values live under a key path (relative to HKEY_CURRENT_USER unless a root key is given),
    /// extended by up to two sub keys; empty sub keys are skipped.
    /// </summary>
    public static class clsRegistry
    {
        public static object GetRegValue(string keypath, string subkey1, string subkey2, string name, object defaultvalue)
        {
            return GetRegValue(Registry.CurrentUser, Combine(keypath, subkey1, subkey2), "", name, defaultvalue);
        }

        public static object GetRegValue(RegistryKey root, string keypath, string subkey, string name, object defaultvalue)
        {
            using (RegistryKey key = root.OpenSubKey(Combine(keypath, subkey, "")))
            {
                return key == null ? defaultvalue : key.GetValue(name, defaultvalue);
            }
        }

        public static string GetRegValueString(string keypath, string subkey1, string subkey2, string name, string defaultvalue)
        {
            object value = GetRegValue(keypath, subkey1, subkey2, name, defaultvalue);
            return value == null ? defaultvalue : value.ToString();
        }

        public static void SetRegValue(string keypath, string subkey1, string subkey2, string name, string value)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(Combine(keypath, subkey1, subkey2)))
            {
                key.SetValue(name, value);
            }
        }

        private static string Combine(string keypath, string subkey1, string subkey2)
        {
            string ret = keypath ?? "";
            foreach (string sub in new[] { subkey1, subkey2 })
            {
                if (!string.IsNullOrEmpty(sub))
                {
                    ret = ret.TrimEnd('\\') + "\\" + sub;
                }
            }
            return ret;
        }
    }
}
