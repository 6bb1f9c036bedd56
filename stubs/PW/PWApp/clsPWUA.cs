// Stand-in for the maker's PWApp user administration (PWUA), a sign-in service: the signed-in user, the
// roles the user holds and whether authentication is on come from the settings (<KeySettings>\UserAdministration);
// its UserAdministration user interface (ctrlUserAdministration) edits them.
using System;
using System.Linq;
using PWID.Classes;
using PWID.Enumerations;
using PWID.Interfaces;
using PWUtil5;

namespace PWApp
{
    public class clsPWUA : IQuaneVelDescriptor, IQuaneVelControlInformation
    {
        private const string CSECTION = "UserAdministration";
        private readonly clsPWApplication m_Core;

        internal clsPWUA(clsPWApplication core)
        {
            m_Core = core;
        }

        public string Id => "PWUA";
        public string Version => typeof(clsPWUA).Assembly.GetName().Version.ToString();
        public QuaneVelEnumObjectTyp ObjectTyp => QuaneVelEnumObjectTyp.UserInterface;

        public bool UserAuthenticationActive
        {
            get => Get("Active", "NO") == "YES";
            set => Set("Active", value ? "YES" : "NO");
        }

        public string UserName
        {
            get => Get("UserName", Environment.UserName);
            set => Set("UserName", value);
        }

        /// <summary>The roles of the signed-in user, comma separated; all roles when none were set.</summary>
        public string UserRoles
        {
            get => Get("UserRoles", string.Join(",", Enum.GetNames(typeof(QuaneVelEnumUserRole))));
            set => Set("UserRoles", value);
        }

        public bool HasRole(QuaneVelEnumUserRole role)
        {
            return UserRoles.Split(',').Select(r => r.Trim()).Contains(role.ToString());
        }

        public IAsyncResult BeginGetUserInterfaceInfo(QuaneVelEnumUserinterfaceType uityp, string uitypinfo, AsyncCallback callback, object state)
        {
            return m_Core.Run("", callback, state, () => uityp != QuaneVelEnumUserinterfaceType.UserAdministration ? null :
                new QuaneVelUserInterfaceInformation(QuaneVelEnumWindowDisplayTyp.Modal, uityp, uitypinfo) { ProgId = "PWUtil.WPF|PWApp.ctrlUserAdministration" });
        }

        public QuaneVelUserInterfaceInformation EndGetUserInterfaceInfo(IAsyncResult ar)
        {
            return clsPWApplication.End<QuaneVelUserInterfaceInformation>(ar);
        }

        private string Get(string name, string defaultvalue)
        {
            return clsRegistry.GetRegValueString(m_Core.PWPO.SystemInformation.KeySettings, CSECTION, "", name, defaultvalue);
        }

        private void Set(string name, string value)
        {
            clsRegistry.SetRegValue(m_Core.PWPO.SystemInformation.KeySettings, CSECTION, "", name, value);
        }
    }
}
