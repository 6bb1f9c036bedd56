using System;
using PWUtil.WPF.Classes.Action;
using PWUtil5;

namespace QuaneVel.Classes.Actions
{
    /// <summary>
    /// Opens a project the user selects in the core's file dialog.
    /// </summary>
    public class clsActionOpenProject : clsActionCore
    {
        public clsActionOpenProject(Action<clsAction> callback)
            : base("btOpenProject", "Open project", "ImageButtonOpenProject", callback)
        {
        }

        /// <summary>
        /// Opens the project file through the core (an empty name lets the user select one); true
        /// when it was opened.
        /// </summary>
        public static bool FactoryOpenProject(string filename)
        {
            return RunCoreAction(
                cb => App.PWApp.PWBOAction.BeginOpenProject(clsGuid.GetGuid(false), filename, cb, null),
                ar => App.PWApp.PWBOAction.EndOpenProject(ar));
        }

        protected override bool DoAction()
        {
            return FactoryOpenProject("");
        }
    }
}
