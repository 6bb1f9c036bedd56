// Stand-in for the maker's PWApp user administration user interface: edits the signed-in user, the roles
// the user holds and whether authentication is on (kept in the settings by clsPWUA).
using System;
using System.Linq;
using System.Windows.Forms;
using PWID.Enumerations;
using PWID.Interfaces;
using PWUtil5;

namespace PWApp
{
    public class ctrlUserAdministration : UserControl, IQuaneVelControl
    {
        private readonly TextBox m_UserName = new TextBox { Dock = DockStyle.Top };
        private readonly CheckBox m_Active = new CheckBox { Dock = DockStyle.Top, Text = "User authentication active" };
        private readonly CheckedListBox m_Roles = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
        private readonly Button m_Save = new Button { Dock = DockStyle.Bottom, Text = "Save" };
        private clsPWUA m_PWUA;

        public ctrlUserAdministration()
        {
            Controls.Add(m_Roles);
            Controls.Add(m_Active);
            Controls.Add(m_UserName);
            Controls.Add(new Label { Dock = DockStyle.Top, Text = "User name" });
            Controls.Add(m_Save);
            m_Save.Click += (s, e) =>
            {
                m_PWUA.UserName = m_UserName.Text;
                m_PWUA.UserAuthenticationActive = m_Active.Checked;
                m_PWUA.UserRoles = string.Join(",", m_Roles.CheckedItems.Cast<object>());
            };
        }

        public IAsyncResult BeginInitialise(IQuaneVelWindow window, IQuaneVelDescriptor source, QuaneVelEnumUserinterfaceType uityp, string uitypinfo, AsyncCallback callback, object state)
        {
            m_PWUA = (clsPWUA)source;
            window.BeginSetCaption(clsGuid.GetGuid(false), "User administration", null, null);
            m_UserName.Text = m_PWUA.UserName;
            m_Active.Checked = m_PWUA.UserAuthenticationActive;
            foreach (QuaneVelEnumUserRole role in Enum.GetValues(typeof(QuaneVelEnumUserRole)))
            {
                m_Roles.Items.Add(role, m_PWUA.HasRole(role));
            }

            return Completed(callback, state);
        }

        public bool EndInitialise(IAsyncResult asyncResult)
        {
            return AsyncResultFactory.EndActionBool(asyncResult);
        }

        public IAsyncResult BeginUnload(AsyncCallback callback, object state)
        {
            return Completed(callback, state);
        }

        public bool EndUnload(IAsyncResult asyncResult)
        {
            return AsyncResultFactory.EndActionBool(asyncResult);
        }

        private static IAsyncResult Completed(AsyncCallback callback, object state)
        {
            var ar = new AsyncResult<bool>(callback, state);
            ar.SetAsCompleted(true, true);
            return ar;
        }
    }
}
