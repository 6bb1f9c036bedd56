/*
 * Describes one tool window whose content is an IQuaneVelWindow control, keyed by its source
 * descriptor, UI type and type info through Hashkey. Captions come from the control, and
 * AdvancedCaption adds the tag name when the source is a project node. These windows always go
 * into the window list and show a close button. Disposing runs a close callback that the creator
 * registers with SetCloseControlCallback.
 */
using PWID.Interfaces;
using PWID.Enumerations;
using System;
using System.Windows.Forms;

namespace QuaneVel.Classes.ViewModel
{
    /// <summary>
    /// View model for one tool window hosting an IQuaneVelWindow control, identified by source
    /// descriptor, UI type and type info.
    /// </summary>
    public class clsVMQuaneVelUI : clsVMBaseUI
    {
        /// <summary>
        /// Close callback supplied by the creator; Dispose invokes it at most once.
        /// </summary>
        private Action m_CloseControl = null;
        private IQuaneVelWindow m_PWCtrl = null;
        private IQuaneVelDescriptor m_Source = null;
        private QuaneVelEnumUserinterfaceType m_UiType;
        private string m_UiTypeInfo = "";
        private QuaneVelEnumWindowDisplayTyp m_WindowDisplayTyp;
        public clsVMQuaneVelUI() : base()
        {
        }
        protected override bool Dispose(bool disposing)
        {
            if (disposing)
            {
                // The field is cleared before the callback runs, so a nested or repeated Dispose
                // does not call it a second time.
                var closecontrol = m_CloseControl;
                m_CloseControl = null;
                if (closecontrol != null)
                {
                    closecontrol();
                }
            }
            this.m_CloseControl = null;
            return base.Dispose(disposing);
        }

        public IQuaneVelWindow PWCtrl
        {
            get
            {
                return m_PWCtrl;
            }
            set
            {
                m_PWCtrl = value;
            }
        }

        public IQuaneVelDescriptor Source
        {
            get
            {
                return m_Source;
            }
            set
            {
                m_Source = value;
            }
        }

        public QuaneVelEnumUserinterfaceType UiType
        {
            get
            {
                return m_UiType;
            }
            set
            {
                m_UiType = value;
            }
        }

        public string UiTypeInfo
        {
            get
            {
                return m_UiTypeInfo;
            }
            set
            {
                m_UiTypeInfo = value;
            }
        }

        public QuaneVelEnumWindowDisplayTyp WindowDisplayTyp
        {
            get
            {
                return m_WindowDisplayTyp;
            }
            set
            {
                m_WindowDisplayTyp = value;
            }
        }

        public override bool AddToWindowList
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// Prefixes the project node's tag name. For example, tag "TT101" and control caption
        /// "Params" give "TT101 Params", and with no control the result is "TT101 ".
        /// </summary>
        public override string AdvancedCaption
        {
            get
            {
                string ret = "";
                IQuaneVelProjectNode projectnode = (Source as IQuaneVelProjectNode);
                if (m_PWCtrl != null)
                {
                    ret = m_PWCtrl.Caption;
                }
                if (projectnode != null)
                {
                    ret = projectnode.Tagname + " " + ret;
                }
                return ret;
            }
        }
        public override string Caption
        {
            get
            {
                string ret = "";
                if (m_PWCtrl != null)
                {
                    ret = m_PWCtrl.Caption;
                }
                return ret;
            }
        }

        public override bool CloseButtonVisible
        {
            get
            {
                return true;
            }
        }

        public override string Hashkey
        {
            get
            {
                // The same source, UI type and type info always give the same key.
                return Controls.ctrlQuaneVelUI.GetHashkey(m_Source, m_UiType, m_UiTypeInfo);
            }
        }
        /// <summary>
        /// A Forms control, or an embedded container that reports Forms content, makes this true,
        /// which stops the base class from rendering a thumbnail.
        /// </summary>
        public override bool IsFormsUI
        {
            get
            {
                bool ret = false;
                if (m_PWCtrl is PWUtil5.ctrlPWBase)
                {
                    ret = true;
                }
                else if (m_PWCtrl is Controls.ctrlEmbeddedWPFControlContainer)
                {
                    ret = (m_PWCtrl as Controls.ctrlEmbeddedWPFControlContainer).IsFormsUI;
                }
                return ret;
            }
        }
        public override bool IsMasterProjectNodeUI
        {
            get
            {
                return (m_WindowDisplayTyp == QuaneVelEnumWindowDisplayTyp.MasterProject);
            }
        }
        public void SetCloseControlCallback(Action closecontrol)
        {
            m_CloseControl = closecontrol;
        }
        private void CommandCloseWindow_Action(PWUtil.WPF.Classes.Action.clsAction action)
        {
            // Forwards to the base close command, which closes through CloseUI.
            CommandCloseUI_Action();
        }
    }
}
