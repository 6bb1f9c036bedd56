// Stand-in for the maker's PWUtil5 library: version texts of a device catalogue entry.
using PWID.Interfaces;

namespace PWUtil5
{
    public static class QuaneVelCatalogueNodeExtensions
    {
        /// <summary>
        /// The device type's version as the catalogue entry states it; "" when unknown.
        /// </summary>
        public static string DeviceTypeVersionDisplayString(this IQuaneVelCatalogueNode node)
        {
            return node.DeviceTypeVersion ?? "";
        }

        /// <summary>
        /// The driver's (DTM's) version; "" when unknown.
        /// </summary>
        public static string DTMVersionDisplayString(this IQuaneVelCatalogueNode node)
        {
            return node.Version ?? "";
        }
    }
}
