// Stand-in for the maker's PWApp application core: the project actions (new, open, save, save as,
// templates, catalogue scan). Projects are XML files of the stand-in's own format (see clsProject).
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PWID.Enumerations;
using PWID.EventArgs;
using PWID.Interfaces;
using PWUtil5;

namespace PWApp
{
    public class PWBOAction
    {
        private readonly clsPWApplication m_Core;

        internal PWBOAction(clsPWApplication core)
        {
            m_Core = core;
        }

        /// <summary>Starts a new, empty project on the running core; an open project is closed first.</summary>
        public static IAsyncResult BeginNewProject(string invokeid, string filename, QuaneVelEnumSaveMode mode, AsyncCallback callback, object state)
        {
            var core = clsPWApplication.Current;
            return core.Run(invokeid, callback, state, () =>
            {
                if (!core.PWBOAction.CloseProject())
                {
                    return false;
                }

                core.PWBO.Project.SetName(filename);
                return true;
            });
        }

        public static bool EndNewProject(IAsyncResult ar)
        {
            return clsPWApplication.End<bool>(ar);
        }

        public IAsyncResult BeginOpenProject(string invokeid, string filename, AsyncCallback callback, object state)
        {
            return m_Core.Run(invokeid, callback, state, () => Open(invokeid, filename, "Project files (*.QVP)|*.QVP", null, true));
        }

        public bool EndOpenProject(IAsyncResult ar)
        {
            return clsPWApplication.End<bool>(ar);
        }

        /// <summary>
        /// Opens a template; an empty name asks for the file in the template folder. With disableregistry
        /// the project stays unnamed (a new project made from the template, kept out of the recent files).
        /// </summary>
        public IAsyncResult BeginOpenTemplate(string invokeid, string filename, QuaneVelEnumSaveMode mode, AsyncCallback callback, object state)
        {
            return m_Core.Run(invokeid, callback, state, () => Open(invokeid, filename, "Templates (*.TP6)|*.TP6", m_Core.PWPO.SystemInformation.TemplatePath, mode != QuaneVelEnumSaveMode.disableregistry));
        }

        public bool EndOpenTemplate(IAsyncResult ar)
        {
            return clsPWApplication.End<bool>(ar);
        }

        /// <summary>Saves the project; an empty name asks for one (save as).</summary>
        public IAsyncResult BeginSaveProject(string invokeid, string filename, bool silent, AsyncCallback callback, object state)
        {
            return m_Core.Run(invokeid, callback, state, () => Save(filename, "Project files (*.QVP)|*.QVP", null));
        }

        /// <summary>Saves the project as a template (asked for in the template folder when no name is given); the project takes its name.</summary>
        public IAsyncResult BeginSaveTemplate(string invokeid, string filename, AsyncCallback callback, object state)
        {
            return m_Core.Run(invokeid, callback, state, () => Save(filename, "Templates (*.TP6)|*.TP6", m_Core.PWPO.SystemInformation.TemplatePath));
        }

        /// <summary>Re-reads the catalogue data file (behind the frame's modal progress) and raises ScanDeviceCatalogueEvent.</summary>
        public IAsyncResult BeginScanDeviceCatalogue(string invokeid)
        {
            return m_Core.Run(invokeid, null, null, () =>
            {
                var result = (bool)m_Core.Frame.ShowProgressDialog(new clsProgressWindowResources("Scanning the device catalogue"),
                    (args, callback, state) => m_Core.Run(invokeid, callback, state, () =>
                    {
                        m_Core.PWBO.Catalogue.Load();
                        return true;
                    }, true),
                    ar => clsPWApplication.End<bool>(ar), null, false);
                m_Core.PWBO.Action.RaiseScanDeviceCatalogue(new QuaneVelEventActionBaseArgs(invokeid, result, null));
                return result;
            });
        }

        /// <summary>
        /// Closes the project: connected devices are disconnected (queued-actions dialog), a changed project
        /// asks the frame first (yes saves, cancel keeps it open), and the device windows are unloaded.
        /// </summary>
        internal bool CloseProject()
        {
            var project = m_Core.PWBO.Project;
            var online = project.AllNodes.Where(n => n.OnlineState != QuaneVelEnumNodeOnlineState.Offline).Reverse().ToList<IQuaneVelProjectNode>();
            if (online.Count > 0 && !m_Core.PWPO.Action.QueueProjectNodeActions("Disconnect devices", online, m_Core.PWPO.Action.BeginDisconnectProjectNode))
            {
                return false;
            }

            if (project.Changed)
            {
                var answer = m_Core.Frame.ShowParameterChangedDialog();
                if (answer == QuaneVelEnumMessageReturn.MB_Cancel)
                {
                    return false;
                }

                if (answer == QuaneVelEnumMessageReturn.MB_Yes && !Save(project.Name, "Project files (*.QVP)|*.QVP", null))
                {
                    return false;
                }
            }

            m_Core.PWPO.UnloadWindows(project.AllNodes);
            m_Core.PWBO.Clear();
            return true;
        }

        private bool Open(string invokeid, string filename, string filter, string folder, bool keepname)
        {
            if (string.IsNullOrEmpty(filename))
            {
                filename = AskFile(new OpenFileDialog(), filter, folder);
            }

            if (filename == null || !CloseProject())
            {
                return false;
            }

            try
            {
                m_Core.RunWithProgressWindow(invokeid, "Opening " + Path.GetFileName(filename), m_Core.PWBO.Project, progress => m_Core.PWBO.Project.Load(filename, progress));
            }
            catch
            {
                // A failed or cancelled load leaves no part of the file behind.
                m_Core.PWBO.Project.Clear();
                throw;
            }

            m_Core.PWBO.Project.SetName(keepname ? filename : "");
            m_Core.PWBO.Log.Add("Opened " + filename);
            return true;
        }

        private bool Save(string filename, string filter, string folder)
        {
            if (string.IsNullOrEmpty(filename))
            {
                filename = AskFile(new SaveFileDialog(), filter, folder);
            }

            if (filename == null)
            {
                return false;
            }

            m_Core.PWBO.Project.Save(filename);
            m_Core.PWBO.Project.SetName(filename);
            m_Core.PWBO.Log.Add("Saved " + filename);
            return true;
        }

        /// <summary>Shows a file dialog (the project actions run on the GUI thread); null when cancelled.</summary>
        private string AskFile(FileDialog dialog, string filter, string folder)
        {
            dialog.Filter = filter;
            if (folder != null)
            {
                Directory.CreateDirectory(folder);
                dialog.InitialDirectory = folder;
            }

            return dialog.ShowDialog(m_Core.Owner) == DialogResult.OK ? dialog.FileName : null;
        }
    }
}
