// Stand-in for the maker's PWID library: reads the maker information (company, product, description,
// icon) that an assembly carries.
using System.Drawing;
using System.IO;
using System.Reflection;

namespace PWID.Resource
{
    public static class modResource
    {
        /// <summary>Value of the assembly attribute T read by the getter, or "" when the assembly has none.</summary>
        public static string GetAttribute<T>(Assembly assembly, System.Func<T, string> getter) where T : System.Attribute
        {
            var attribute = assembly.GetCustomAttribute<T>();
            return attribute == null ? "" : getter(attribute);
        }

        /// <summary>Icon of the assembly's file, or null when it has none or no file.</summary>
        public static Icon GetIcon(Assembly assembly)
        {
            Icon result = null;
            if (assembly != null && File.Exists(assembly.Location))
            {
                result = Icon.ExtractAssociatedIcon(assembly.Location);
            }

            return result;
        }
    }
}
