using System;
using PWUtil.WPF.Classes.Action;
using PWID.Enumerations;
using PWUtil5;

namespace QuaneVel.Classes.Actions
{
    /// <summary>
    /// Opens a template file as a new, unnamed project.
    /// </summary>
    public class clsActionOpenTemplate : clsActionCore
    {
        private readonly string m_Filename;

        public clsActionOpenTemplate(string filename, Action<clsAction> callback)
            : base("", filename, "ImageButtonOpenProject", callback)
        {
            m_Filename = filename;
        }

        /// <summary>
        /// Opens the template through the core; false when it could not be opened (the error is
        /// shown).
        /// </summary>
        public static bool FactoryOpenTemplate(string filename)
        {
            try
            {
                return RunCoreAction(
                    cb => App.PWApp.PWBOAction.BeginOpenTemplate(clsGuid.GetGuid(false), filename, QuaneVelEnumSaveMode.disableregistry, cb, null),
                    ar => App.PWApp.PWBOAction.EndOpenTemplate(ar));
            }
            catch (Exception ex)
            {
                PWDebug.ShowException(ex);
                return false;
            }
        }

        protected override bool DoAction()
        {
            return FactoryOpenTemplate(m_Filename);
        }
    }
}
