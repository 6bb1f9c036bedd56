/*
 * Tests the private static clsDeviceMenuHelper.HasEnabledChildren, which decides whether a device
 * function submenu is shown. Item builds small menu trees, and the wrapper calls the private
 * method through reflection. The cases check that a submenu counts only if it leads to an enabled
 * entry through enabled submenus, and that an enabled "-" entry does not count.
 */
using System;
using System.Reflection;
using PWID.Classes;
using PWID.Enumerations;
using PWID.Interfaces;
using QuaneVel.Classes.Helper;
using Xunit;

namespace QuaneVel.Tests
{
    /// <summary>
    /// Which device function submenus the device menu shows.
    /// </summary>
    public class clsDeviceMenuHelperTests
    {
        /// <summary>
        /// Uses the caption as both id and caption of the QuaneVelMenuItem and adds the children in
        /// the given order.
        /// </summary>
        private static clsPWMenuItem Item(string caption, bool enabled, params clsPWMenuItem[] children)
        {
            var item = new clsPWMenuItem(new QuaneVelMenuItem(caption, caption, null, QuaneVelEnumUserinterfaceType.Default, "") { Enabled = enabled });
            item.Items.AddRange(children);
            return item;
        }

        /// <summary>
        /// Reflection is needed because the method is private; if it is renamed or made an instance
        /// method, GetMethod returns null and the test fails.
        /// </summary>
        private static bool HasEnabledChildren(clsPWMenuItem item)
        {
            return (bool)typeof(clsDeviceMenuHelper).GetMethod("HasEnabledChildren", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { item });
        }

        [Fact]
        public void DeviceFunctionSubmenuIsShownOnlyAboveAnEnabledFunction()
        {
            // Passes because one enabled function ("Trend") next to a disabled one is enough.
            Assert.True(HasEnabledChildren(Item("Functions", true, Item("Off", false), Item("Trend", true))));
            Assert.True(HasEnabledChildren(Item("Functions", true, Item("Service", true, Item("Reset", true)))));
            // Even though it is enabled, a "-" entry is not counted as a function, so this submenu
            // stays hidden.
            Assert.False(HasEnabledChildren(Item("Functions", true, Item("-", true), Item("Off", false))));
            // An enabled submenu whose only leaf is disabled does not count.
            Assert.False(HasEnabledChildren(Item("Functions", true, Item("Service", true, Item("Reset", false)))));
            // A disabled submenu hides its enabled leaf.
            Assert.False(HasEnabledChildren(Item("Functions", true, Item("Service", false, Item("Reset", true)))));
        }
    }
}
