using PWID.Enumerations;

namespace QuaneVel.Windows
{
    /// <summary>
    /// Access to the device catalogue administration.
    /// </summary>
    public static class wpfAuthentification_deviceCatalogueAdmin
    {
        /// <summary>
        /// The user role that may open and edit the device catalogue administration.
        /// </summary>
        public static QuaneVelEnumUserRole Role => QuaneVelEnumUserRole.EdDMSEdit;
    }
}
