using System;
using System.Collections.Generic;

namespace QuaneVel
{
    /// <summary>
    /// The program's command line as /KEY=VALUE and /KEY entries; keys are compared without case.
    /// Only the first '=' separates, so "/EP=a=b" gives EP with the value "a=b". Arguments that do
    /// not start with '/' are ignored.
    /// </summary>
    public class clsCmdLine
    {
        private readonly Dictionary<string, clsCmdLineEntry> m_EntryList =
            new Dictionary<string, clsCmdLineEntry>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Takes the arguments without the program name, e.g. from StartupEventArgs.Args.
        /// </summary>
        public clsCmdLine(string[] args)
        {
            foreach (var arg in args ?? new string[0])
            {
                if (arg != null && arg.StartsWith("/") && arg.Length > 1)
                {
                    var pos = arg.IndexOf('=');
                    if (pos < 0)
                    {
                        AddCmdLineEntry(arg.Substring(1), "");
                    }
                    else
                    {
                        AddCmdLineEntry(arg.Substring(1, pos - 1), arg.Substring(pos + 1));
                    }
                }
            }
        }

        /// <summary>
        /// Adds an entry; an entry with the same key is replaced, so the last one given wins.
        /// </summary>
        public void AddCmdLineEntry(string key, string value)
        {
            m_EntryList[key.Trim()] = new clsCmdLineEntry(value ?? "");
        }

        /// <summary>
        /// Returns the entry for the key, or null when the command line does not have it.
        /// </summary>
        public clsCmdLineEntry GetCmdLineEntry(string key)
        {
            clsCmdLineEntry result;
            m_EntryList.TryGetValue(key, out result);
            return result;
        }
    }

    /// <summary>
    /// One command line entry; a /KEY switch has the value "".
    /// </summary>
    public class clsCmdLineEntry
    {
        public clsCmdLineEntry(string value)
        {
            Value = value;
        }

        public string Value { get; private set; }
    }
}
