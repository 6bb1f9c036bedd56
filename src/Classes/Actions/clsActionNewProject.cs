using System;
using PWApp;
using PWID.Enumerations;
using PWUtil.WPF.Classes.Action;
using PWUtil5;

namespace QuaneVel.Classes.Actions
{
    /// <summary>
    /// Starts a new, empty project (closing the open one, which may ask to save it) and remembers
    /// the name of the project that was open, e.g. for the start page's "Last project" entry.
    /// Without newproject only the callback runs: the start page's button, where the project is
    /// already a new one.
    /// </summary>
    public class clsActionNewProject : clsActionCore
    {
        private readonly bool m_NewProject;

        public clsActionNewProject(string name, string defaulttext, string imagename, Action<clsAction> callback, bool newproject)
            : base(name, defaulttext, imagename, callback)
        {
            m_NewProject = newproject;
        }

        public clsActionNewProject(Action<clsAction> callback, bool newproject)
            : this("btNewProject", "New project", "ImageButtonNewProject", callback, newproject)
        {
        }

        /// <summary>
        /// The project's file name before the action last ran ("" for an unsaved project).
        /// </summary>
        public string LastProjectName { get; private set; } = "";

        protected override bool DoAction()
        {
            LastProjectName = App.PWApp.PWBO.Project.Name;
            return !m_NewProject || RunCoreAction(
                cb => PWBOAction.BeginNewProject(clsGuid.GetGuid(false), "", QuaneVelEnumSaveMode.ProjectEmpty, cb, null),
                PWBOAction.EndNewProject);
        }
    }
}
