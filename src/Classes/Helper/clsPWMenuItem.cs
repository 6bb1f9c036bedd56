using System.Collections.Generic;
using PWID.Classes;

namespace QuaneVel.Classes.Helper
{
    /// <summary>
    /// extends from internal object more detailed information
    /// </summary>
    class clsPWMenuItem
    {
        /// <summary>
        /// Wraps a menu item and starts with an empty list of sub items, so Items is never null.
        /// </summary>
        public clsPWMenuItem(QuaneVelMenuItem menuitem)
        {
            MenuItem = menuitem;
            Items = new List<clsPWMenuItem>();
        }

        /// <summary>
        /// MenuStruct from PW
        /// </summary>
        public QuaneVelMenuItem MenuItem { get; private set; }

        /// <summary>
        /// Subitems
        /// </summary>
        public List<clsPWMenuItem> Items { get; private set; }

    }
}
