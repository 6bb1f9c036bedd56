// Stand-in for the maker's PWUtil5 library: file name and settings-file helpers.
using System;
using System.Collections.Generic;
using System.IO;

namespace PWUtil5
{
    public static class clsFile
    {
        /// <summary>
        /// The extension of the file name without its dot; "" when it has none.
        /// </summary>
        public static string GetExtension(string filename)
        {
            return Path.GetExtension(filename).TrimStart('.');
        }
    }

    public static class clsInifile
    {
        /// <summary>
        /// The value of key in [section] of the INI file; the default when the file or entry is missing.
        /// </summary>
        public static string GetSettingIni(string filename, string section, string key, string defaultvalue)
        {
            Dictionary<string, string> entries;
            string value;
            return ReadFile(filename).TryGetValue(section, out entries) && entries.TryGetValue(key, out value) ? value : defaultvalue;
        }

        /// <summary>
        /// All "key=value" lines of the file by "[section]"; names are case-insensitive, lines
        /// starting with ';' are comments. A missing file gives no sections.
        /// </summary>
        internal static Dictionary<string, Dictionary<string, string>> ReadFile(string filename)
        {
            var ret = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
            if (!File.Exists(filename))
            {
                return ret;
            }
            Dictionary<string, string> section = null;
            foreach (string rawline in File.ReadAllLines(filename))
            {
                string line = rawline.Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    string name = line.Substring(1, line.Length - 2).Trim();
                    if (!ret.TryGetValue(name, out section))
                    {
                        section = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                        ret.Add(name, section);
                    }
                }
                else if ((section != null) && !line.StartsWith(";") && (line.IndexOf('=') > 0))
                {
                    int pos = line.IndexOf('=');
                    section[line.Substring(0, pos).Trim()] = line.Substring(pos + 1).Trim();
                }
            }
            return ret;
        }
    }
}
