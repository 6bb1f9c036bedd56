// Stand-in for the maker's PWID library: creates plug-in objects (device user interfaces, drivers,
// add-ins) named by a prog id "[Assembly|][Namespace.]Class" from the assemblies in the application folder.
using System;
using System.IO;
using System.Reflection;
using PWID.Interfaces;

namespace PWID
{
    public static class modAssemby
    {
        /// <summary>
        /// Loads the assembly (assemblyname, or mainclass when that is empty) from the application folder,
        /// creates mainclass.classname with its parameterless constructor and checks that it implements the
        /// interface named interfacename. objectkind and source only name the request in error messages.
        /// </summary>
        public static object LoadObject(string assemblyname, string classname, string mainclass, string interfacename, string objectkind, IQuaneVelDescriptor source)
        {
            string typename = string.IsNullOrEmpty(mainclass) ? classname : mainclass + "." + classname;
            string request = $"{objectkind} '{typename}'" + (source == null ? "" : $" for '{source.Id}'");
            if (string.IsNullOrEmpty(assemblyname))
            {
                assemblyname = mainclass;
            }

            if (string.IsNullOrEmpty(assemblyname))
            {
                throw new ArgumentException($"LoadObject: no assembly given for {request}");
            }

            string folder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string file = Path.Combine(folder, assemblyname.EndsWith(".dll", StringComparison.OrdinalIgnoreCase) ? assemblyname : assemblyname + ".dll");
            Type type = Assembly.LoadFrom(file).GetType(typename, true);
            if (!string.IsNullOrEmpty(interfacename) && type.GetInterface(interfacename) == null)
            {
                throw new InvalidCastException($"LoadObject: {request} does not implement {interfacename}");
            }

            return Activator.CreateInstance(type);
        }
    }
}
