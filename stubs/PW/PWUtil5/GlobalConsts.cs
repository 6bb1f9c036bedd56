// Stand-in for the maker's PWUtil5 library: where the running program is installed.
using System;
using System.IO;

namespace PWUtil5
{
    public static class GlobalConsts
    {
        /// <summary>
        /// The folder of the program, ending with a path separator.
        /// </summary>
        public static string GetApplicationPath()
        {
            string path = AppDomain.CurrentDomain.BaseDirectory;
            return path.EndsWith(Path.DirectorySeparatorChar.ToString()) ? path : path + Path.DirectorySeparatorChar;
        }
    }
}
