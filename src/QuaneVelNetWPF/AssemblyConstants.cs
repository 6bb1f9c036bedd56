using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("QuaneVel.Tests")]

namespace QuaneVelNetWPF
{
    /// <summary>
    /// Facts about the program's assembly (About box).
    /// </summary>
    public static class AssemblyConstants
    {
        /// <summary>
        /// The assembly version, e.g. "1.0.0.0".
        /// </summary>
        public static readonly string AssemblyVersion = typeof(AssemblyConstants).Assembly.GetName().Version.ToString();
    }
}
