// Stand-in for the maker's PWUtil5 library: new ids for invocations and objects.
using System;

namespace PWUtil5
{
    public static class clsGuid
    {
        /// <summary>
        /// A new GUID in upper case; with allowblanks the groups are separated by hyphens,
        /// otherwise the 32 digits are written without separators.
        /// </summary>
        public static string GetGuid(bool allowblanks = false)
        {
            return Guid.NewGuid().ToString(allowblanks ? "D" : "N").ToUpperInvariant();
        }
    }
}
