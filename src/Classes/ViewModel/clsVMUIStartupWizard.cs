/*
 * Backs the start page: the constructor collects the actions and file entries it shows, and the
 * properties expose them for binding. The main actions are New project, only for the designer
 * role, and Open project. Recent and template files are listed only if they exist on disk when the
 * page is built. The add-in list holds a last-project entry, when a path is given, plus script
 * actions from clsDeviceMenuHelper. Using any of these entries closes the page through the base
 * close callback, and two commands toggle the visibility of the file lists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Controls;
using System.Windows.Input;
using QuaneVel.Classes.Actions;
using QuaneVel.Classes.Data;
using QuaneVel.Classes.Helper;
using PWUtil.WPF.Classes.Action;
using PWUtil.WPF.Classes.General;
using PWUtil5;
using PWID.Enumerations;
using PWID.Interfaces;
using QuaneVelNetWPF;
using PWUtil.Language.Classes;

namespace QuaneVel.Classes.ViewModel
{
    public class clsVMUIStartupWizard : clsVMUIChildContentBase
    {
        #region "Members"
        /// <summary>
        /// Holds the last-project action first, when present, followed by the script actions.
        /// </summary>
        List<clsAction> m_AddinActionList = new List<clsAction>();
        List<clsVMFileItem> m_LastFileList = new List<clsVMFileItem>();
        List<clsAction> m_MainActionList = new List<clsAction>();
        List<clsVMFileItem> m_TemplateFileList = new List<clsVMFileItem>();
        /// <summary>
        /// Starts visible, and only the toggle command changes it.
        /// </summary>
        Boolean m_LastFileListVisible = true;
        /// <summary>
        /// The constructor overwrites this initial value from the loaded version data.
        /// </summary>
        Boolean m_TemplateFileListVisible = true;
        #endregion "Members"
        #region Constructors
        public clsVMUIStartupWizard(String lastproject, Image lastprojectimage = null)
        {
            // The loaded version data decides whether templates start visible: any nonzero
            // StartWidgetTemplateMode shows them, and zero hides them.
            modVersion.QuaneVelVersion pwversion = new modVersion.QuaneVelVersion();
            String RESOURCESTRING = "ctrlUIStartupWizard";
            Language language = ((App)System.Windows.Application.Current).MainLanguage;
            //
            modVersion.LoadVersion(ref pwversion);
            //Enable/Disable visibility
            this.m_TemplateFileListVisible = (pwversion.StartWidgetTemplateMode != 0);
            //
            this.CommandToggleLastFileListVisible = new clsCommand(CommandToggleLastFileListVisible_Action);
            this.CommandToggleTemplateFileListVisible = new clsCommand(CommandToggleTemplateFileListVisible_Action);
            //
            clsAction act = null;
            //
            if (this.PWApp.UserRoleFlag(QuaneVelEnumUserRole.User_Designer))
            {
                // New project is offered only when the user has the designer role flag.
                act = new clsActionNewProject(Action_CloseUI, false);
                act.Caption = language.GetString(RESOURCESTRING, "btNewProject", "New project");
                act.Tooltip = act.Caption;
                //
                this.m_MainActionList.Add(act);
            }
            //
            act = new clsActionOpenProject(Action_CloseUI);
            act.Caption = language.GetString(RESOURCESTRING, "btOpenProject", "Open project");
            act.Tooltip = act.Caption;
            this.m_MainActionList.Add(act);
            //Recent file list
            IList<clsFileDescription> recentfiles = ((App)System.Windows.Application.Current).RecentFileList;
            //
            if (recentfiles != null && recentfiles.Count > 0)
            {
                foreach (clsFileDescription fd in recentfiles)
                {
                    // Recent entries whose file no longer exists are skipped. The check runs once
                    // here, so a file removed later stays listed.
                    if (File.Exists(fd.Filename))
                    {
                        this.m_LastFileList.Add(new clsVMFileItem(fd, Action_CloseUI, false));
                    }
                }
            }
            //Template file list
            List<clsFileDescription> templatefiles = ((App)System.Windows.Application.Current).TemplateFileList;
            //
            if (templatefiles != null && templatefiles.Count > 0)
            {
                foreach (clsFileDescription tfd in templatefiles)
                {
                    if (File.Exists(tfd.Filename))
                    {
                        // Filtered the same way as recent files. The items differ only in the
                        // Boolean passed, true here and false above.
                        this.m_TemplateFileList.Add(new clsVMFileItem(tfd, Action_CloseUI, true));
                    }
                }
            }
            //Last project
            if (!String.IsNullOrEmpty(lastproject))
            {
                act = new clsActionOpenFile(lastproject, Action_CloseUI);
                act.Caption = language.GetString(RESOURCESTRING, "btLastProject", "Last project");
                act.Tooltip = act.Caption;
                // SetImage is called only when an image was passed in.
                if (lastprojectimage != null)
                {
                    act.SetImage(lastprojectimage);
                }
                this.m_AddinActionList.Add(act);
            }
            //Startup eds scripts
            List<clsAction> tempactionlist = clsDeviceMenuHelper.GetEPAList(this.PWApp, null);
            //
            if (tempactionlist != null && tempactionlist.Count > 0)
            {
                foreach (clsAction ca in tempactionlist)
                {
                    // Every script action gets the same initializer, so initializing any of them
                    // closes this page.
                    ca.ActionInitialize = Action_InitalizeAddinAction;
                    this.m_AddinActionList.Add(ca);
                }
            }
        }
        #endregion Constructors
        #region Destructors
        /// <summary>
        /// Clears the lists only on explicit disposal. The properties return these same instances,
        /// so anyone holding them sees them emptied.
        /// </summary>
        protected override bool Dispose(Boolean disposing)
        {
            if (disposing)
            {
                this.m_AddinActionList.Clear();
                this.m_LastFileList.Clear();
                this.m_MainActionList.Clear();
                this.m_TemplateFileList.Clear();
            }
            return base.Dispose(disposing);
        }
        #endregion Destrcutors
        #region Public Properties
        public override String Title
        {
            get
            {
                // Fixed text, not looked up through Language. A hosting fullscreen container
                // copies it into its own Title when it is created.
                return "Home";
            }
        }
        public List<clsAction> AddinActionList
        {
            get
            {
                return this.m_AddinActionList;
            }
        }
        public ICommand CommandToggleLastFileListVisible { get; private set; }
        public ICommand CommandToggleTemplateFileListVisible { get; private set; }
        public List<clsVMFileItem> LastFileList
        {
            get
            {
                return this.m_LastFileList;
            }
        }
        public Boolean LastFileListVisible
        {
            get
            {
                return this.m_LastFileListVisible;
            }
            set
            {
                // Raises PropertyChanged only on an actual change, so setting the same value does
                // nothing.
                if (this.m_LastFileListVisible != value)
                {
                    this.m_LastFileListVisible = value;
                    this.OnPropertyChanged("LastFileListVisible");
                }
            }
        }
        public List<clsAction> MainActionList
        {
            get
            {
                return this.m_MainActionList;
            }
        }
        public List<clsVMFileItem> TemplateFileList
        {
            get
            {
                return this.m_TemplateFileList;
            }
        }
        public Boolean TemplateFileListVisible
        {
            get
            {
                return this.m_TemplateFileListVisible;
            }
            set
            {
                if (this.m_TemplateFileListVisible != value)
                {
                    this.m_TemplateFileListVisible = value;
                    this.OnPropertyChanged("TemplateFileListVisible");
                }
            }
        }
        #endregion Public Properties
        #region Public Methods
        /// <summary>
        /// Closes the page first. If no callback was set, CloseUI throws, the rest is skipped and
        /// the exception is shown. Otherwise it searches WindowList, under the application's lock,
        /// for a clsVMQuaneVelUI whose Source is a project node. If one is found it starts an
        /// asynchronous selection of that node without waiting for the result; if none is found,
        /// nothing is selected.
        /// </summary>
        public void Action_CloseUI(clsAction action)
        {
            try
            {
                PWDebug.TraceIn();
                //
                this.CloseUI();
                //
                App app = ((App)System.Windows.Application.Current);
                IQuaneVelProjectNode projectnode = null;
                //
                lock (app.LockObject)
                {
                    foreach (clsVMBaseUI viewmodel in app.WindowList)
                    {
                        if (viewmodel is clsVMQuaneVelUI)
                        {
                            projectnode = (viewmodel as clsVMQuaneVelUI).Source as IQuaneVelProjectNode;
                            //
                            if (projectnode != null)
                            {
                                // Stops at the first match, so with several project windows the
                                // earliest one in WindowList is chosen.
                                break;
                            }
                        }
                    }
                }
                //
                if (projectnode != null)
                {
                    app.PWApp.PWBO.BeginSetSelectedProjectNode(clsGuid.GetGuid(), projectnode, null, null);
                }
                //
                PWDebug.TraceOut();
            }
            catch (Exception ex)
            {
                PWDebug.ShowException(ex);
            }
        }
        /// <summary>
        /// Used as ActionInitialize for script actions. It only closes the page and, unlike
        /// Action_CloseUI, selects no project node.
        /// </summary>
        public void Action_InitalizeAddinAction(clsAction action)
        {
            try
            {
                PWDebug.TraceIn();
                //
                this.CloseUI();
                PWDebug.TraceOut();
            }
            catch (Exception ex)
            {
                PWDebug.ShowException(ex);
            }
        }
        #endregion Public Methods
        #region Private Methods
        /// <summary>
        /// Flips the value through the property rather than the field so that the change
        /// notification fires. The template toggle below works the same way.
        /// </summary>
        void CommandToggleLastFileListVisible_Action()
        {
            try
            {
                PWDebug.TraceIn();
                //
                this.LastFileListVisible = !this.LastFileListVisible;
                PWDebug.TraceOut();
            }
            catch (Exception ex)
            {
                PWDebug.ShowException(ex);
            }
        }
        void CommandToggleTemplateFileListVisible_Action()
        {
            try
            {
                PWDebug.TraceIn();
                //
                this.TemplateFileListVisible = !this.TemplateFileListVisible;
                PWDebug.TraceOut();
            }
            catch (Exception ex)
            {
                PWDebug.ShowException(ex);
            }
        }
        #endregion Private Methods
    }
}
