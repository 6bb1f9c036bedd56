using System;
using System.Collections.Generic;
using System.Globalization;
using PWUtil5;

namespace QuaneVel.Classes.Data
{
    /// <summary>
    /// A file of the recent or template list and when it was last used (null: never). The lists are
    /// kept under the program's settings key, one sub key per list: "Count" and the entries
    /// "File1".."FileN", each "filename|last used" with the date in round-trip form.
    /// </summary>
    public class clsFileDescription
    {
        private const char CSEPARATOR = '|';

        public clsFileDescription(string filename, DateTime? lastused)
        {
            Filename = filename;
            LastUsed = lastused;
        }

        public string Filename { get; private set; }

        public DateTime? LastUsed { get; set; }

        /// <summary>
        /// Reads the list stored under the key, in stored order. maxcount 0 reads all entries;
        /// usedonly skips entries that were never used.
        /// </summary>
        public static List<clsFileDescription> FactoryReadFileList(clsQuaneVelApplication pwapp, string key, int maxcount, bool usedonly)
        {
            var result = new List<clsFileDescription>();
            var keysettings = pwapp.PWPO.SystemInformation.KeySettings;
            int count;
            int.TryParse(clsRegistry.GetRegValueString(keysettings, key, "", "Count", "0"), out count);
            for (int i = 1; i <= count && (maxcount <= 0 || result.Count < maxcount); i++)
            {
                var fd = FactoryFromRegValue(clsRegistry.GetRegValueString(keysettings, key, "", "File" + i, ""));
                if (fd != null && (!usedonly || fd.LastUsed.HasValue))
                {
                    result.Add(fd);
                }
            }

            return result;
        }

        /// <summary>
        /// Stores the list under the key, replacing what was stored; usedonly leaves out entries
        /// that were never used.
        /// </summary>
        public static void FactorySaveFileList(clsQuaneVelApplication pwapp, string key, IList<clsFileDescription> list, bool usedonly)
        {
            var keysettings = pwapp.PWPO.SystemInformation.KeySettings;
            int count = 0;
            foreach (var fd in list)
            {
                if (!usedonly || fd.LastUsed.HasValue)
                {
                    count++;
                    clsRegistry.SetRegValue(keysettings, key, "", "File" + count, fd.ToRegValue());
                }
            }

            clsRegistry.SetRegValue(keysettings, key, "", "Count", count.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// The stored form, e.g. "C:\p\Plant.QVP|2024-05-01T10:00:00.0000000"; never used ends with "|".
        /// </summary>
        internal string ToRegValue()
        {
            return Filename + CSEPARATOR + (LastUsed.HasValue ? LastUsed.Value.ToString("o", CultureInfo.InvariantCulture) : "");
        }

        /// <summary>
        /// Reads the stored form back; null for an empty value. A date that cannot be read counts as
        /// never used.
        /// </summary>
        internal static clsFileDescription FactoryFromRegValue(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return null;
            }

            var pos = value.LastIndexOf(CSEPARATOR);
            if (pos < 0)
            {
                return new clsFileDescription(value, null);
            }

            DateTime lastused;
            var hasdate = DateTime.TryParse(value.Substring(pos + 1), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out lastused);
            return new clsFileDescription(value.Substring(0, pos), hasdate ? lastused : (DateTime?)null);
        }
    }
}
