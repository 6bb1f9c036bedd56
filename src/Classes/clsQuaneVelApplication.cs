using System;
using System.Collections.Generic;
using System.Linq;
using PWApp;
using PWID.Enumerations;
using PWUtil.Language.Classes;
using PWUtil5;
using QuaneVel.Classes.ViewModel;
using QuaneVelNetWPF;

namespace QuaneVel
{
    /// <summary>
    /// The program's hold on the application core: it starts the core for the App (the frame
    /// connector), passes the command line on to the App's start-up, and keeps the program
    /// parameters (options) in the program's settings.
    /// </summary>
    public class clsQuaneVelApplication
    {
        private const string CKEYSETTINGS = @"Software\QuaneVel\QuaneVelFrameWPF";
        private readonly App m_App;
        private readonly clsPWApplication m_Core;
        private readonly clsProgramParameter m_RepresentationMode;
        private readonly clsProgramParameter m_ProjectViewSort;
        private readonly clsProgramParameter m_DockedWindowView;

        public clsQuaneVelApplication(App app)
        {
            m_App = app;
            m_Core = new clsPWApplication(app, CKEYSETTINGS);
            ProgramParameterLanguage = new clsProgramParameter(CKEYSETTINGS, "Language", "ENG");
            ProgramParameterSingleInstance = new clsProgramParameter(CKEYSETTINGS, "SingleInstance", false);
            ProgramParameterShowDTMErrorMessages = new clsProgramParameter(CKEYSETTINGS, "ShowDTMErrorMessages", true);
            ProgramParameterUseExternalCatalogScanner = new clsProgramParameter(CKEYSETTINGS, "UseExternalCatalogScanner", false);
            m_RepresentationMode = new clsProgramParameter(CKEYSETTINGS, "RepresentationMode", enumRepresentation.Light);
            m_RepresentationMode.Changed += (s, e) => RepresentationModeChanged?.Invoke(this, e);
            m_ProjectViewSort = new clsProgramParameter(CKEYSETTINGS, "ProjectViewSort", QuaneVelEnumProjectViewSort.ProjectViewSort_Tagname);
            m_DockedWindowView = new clsProgramParameter(CKEYSETTINGS, "DockedWindowView", false);
            m_DockedWindowView.Changed += (s, e) => DockedWindowViewChanged?.Invoke(this, e);
        }

        public event EventHandler RepresentationModeChanged;
        public event EventHandler DockedWindowViewChanged;

        /// <summary>Raised on every set of ProgramParameterProjectViewSort, so setting the same value re-sorts.</summary>
        public event EventHandler ProjectViewSortChanged;

        public clsPWBO PWBO => m_Core.PWBO;
        public clsPWPO PWPO => m_Core.PWPO;
        public clsPWUA PWUA => m_Core.PWUA;
        public PWBOAction PWBOAction => m_Core.PWBOAction;
        public Language MainLanguage => m_App.MainLanguage;

        /// <summary>The wrappers of the loaded add-ins.</summary>
        public List<clsAddinWrapper> AddinWrapperList { get; } = new List<clsAddinWrapper>();

        /// <summary>Started with /SANDBOX: nothing is written to the settings at exit.</summary>
        public bool SandBoxMode { get; private set; }

        public clsProgramParameter ProgramParameterLanguage { get; }
        public clsProgramParameter ProgramParameterSingleInstance { get; }
        public clsProgramParameter ProgramParameterShowDTMErrorMessages { get; }
        public clsProgramParameter ProgramParameterUseExternalCatalogScanner { get; }

        public enumRepresentation ProgramParameterRepresentationMode
        {
            get => (enumRepresentation)m_RepresentationMode.Value;
            set => m_RepresentationMode.Value = value;
        }

        public QuaneVelEnumProjectViewSort ProgramParameterProjectViewSort
        {
            get => (QuaneVelEnumProjectViewSort)m_ProjectViewSort.Value;
            set
            {
                m_ProjectViewSort.Value = value;
                ProjectViewSortChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>Tabbed (docked) windows instead of single windows.</summary>
        public bool DockedWindowView
        {
            get => (bool)m_DockedWindowView.Value;
            set => m_DockedWindowView.Value = value;
        }

        /// <summary>Whether the signed-in user holds the role.</summary>
        public bool UserRoleFlag(QuaneVelEnumUserRole role)
        {
            return PWUA.HasRole(role);
        }

        /// <summary>
        /// Starts the core (refused when single instance is on and the program already runs), wraps
        /// the loaded add-ins, then hands the process's command line to callback, which builds the
        /// main window; dialogs of the core are owned by parent until then, by the main window after.
        /// </summary>
        public bool Initialize(Func<clsCmdLine, System.Windows.Forms.IWin32Window> callback, System.Windows.Forms.IWin32Window parent)
        {
            try
            {
                m_Core.Owner = parent;
                if (!m_Core.Initialize((bool)ProgramParameterSingleInstance.Value))
                {
                    return false;
                }

                AddinWrapperList.AddRange(PWPO.AddinCollection.Select(addin => new clsAddinWrapper(addin)));
                var cmdline = new clsCmdLine(Environment.GetCommandLineArgs().Skip(1).ToArray());
                SandBoxMode = cmdline.GetCmdLineEntry("SANDBOX") != null;
                m_Core.Owner = callback(cmdline);
                return m_Core.Owner != null;
            }
            catch (Exception ex)
            {
                PWDebug.ShowException(ex);
                return false;
            }
        }

        /// <summary>Writes the program parameters to the settings.</summary>
        public void SaveOptions()
        {
            foreach (var parameter in new[] { ProgramParameterLanguage, ProgramParameterSingleInstance, ProgramParameterShowDTMErrorMessages,
                ProgramParameterUseExternalCatalogScanner, m_RepresentationMode, m_ProjectViewSort, m_DockedWindowView })
            {
                parameter.Save();
            }
        }

        /// <summary>Keeps the options (colour mode and window mode are changed outside the options dialog too) and stops the core.</summary>
        public void Shutdown()
        {
            if (!SandBoxMode)
            {
                SaveOptions();
            }

            m_Core.Shutdown();
        }
    }
}
