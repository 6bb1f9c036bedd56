/*
 * Acts as the view model for the main content area of the WPF shell, tying the project tree, the
 * window header, the shared window list and the currently shown UI together. Selection flows both
 * ways: tree clicks go through SetSelectedProjectNodeItem, which picks a UI and pushes the node to
 * the business layer, while business-layer selection events come back through
 * PWBO_SetSelectedProjectNodeEvent with that push turned off. ShowUi is the single place a UI view
 * model becomes current; calls made before SetMainCntCtrl are stored and replayed once the control
 * is attached. m_LockObject guards the current UI and the selection re-entrancy flag, and the
 * ribbon action lists are rebuilt and retranslated on language or add-in changes.
 */
using QuaneVel.Classes.Actions;
using QuaneVel.Classes.Data;
using QuaneVel.Classes.Helper;
using QuaneVel.Controls;
using QuaneVel.Windows;
using PWID.Interfaces;
using PWID.Enumerations;
using PWUtil5;
using PWUtil.Language;
using PWUtil.WPF.Classes.Action;
using PWUtil.WPF.Classes.General;
using PWUtil.WPF.Classes.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using QuaneVel.Classes.ViewModel;
using PWUtil.WPF.Windows;

namespace QuaneVel.Classes.ViewModel
{
  /// <summary>
  /// Implements the main-content contract from the base class plus IChildWindow, so child UIs can
  /// ask to be closed by hashkey through CloseUi.
  /// </summary>
  public class clsVMMainCntQuaneVel : clsVMMainCnt, QuaneVel.Interfaces.IChildWindow
  {
    #region Constants
    /// <summary>
    /// Language section name used for every translated ribbon caption and label in this view model.
    /// </summary>
    private const string CLNGSECTION = "ctrlMainCntQuaneVel";
    private const string CDEF_PROJECTTEXT = "Project";
    /// <summary>
    /// English fallbacks used when the language file has no entry; SetLanguage replaces the
    /// matching fields below with translated text.
    /// </summary>
    private const string CDEF_DIAGNOSIS_ACTIVE = "Diagnose (active)";
    private const string CDEF_DIAGNOSIS_NOTACTIVE = "Diagnose (not active)";
    #endregion

    #region Fields
    /// <summary>
    /// Diagnosis button in the project ribbon; its caption and image are switched by
    /// UpdateDiagnosisButton instead of by translation.
    /// </summary>
    private clsAction m_DiagnosisAction;
    private List<clsAction> m_MainActionList;
    /// <summary>
    /// Average of all active progress values, not the value of any single descriptor; see
    /// SetProgress.
    /// </summary>
    private float m_Progress;
    private List<clsAction> m_ProjectActionList;
    private clsVMNodeItem m_SelectedProjectNodeItem;
    /// <summary>
    /// Re-entrancy flag for SetSelectedProjectNodeItem, read and written only under m_LockObject.
    /// </summary>
    private bool m_SetSelectedProjectNodeBlocked;
    /// <summary>
    /// The UI view model currently shown in the main area; change it only through the UIViewmodel
    /// property so disposal and change notifications happen.
    /// </summary>
    private clsVMBaseUI m_UIViewmodel;
    private clsVMProjectView m_ViewModelProjectView;
    private clsVMWindowHeader m_ViewModelWindowHeader;
    /// <summary>
    /// Application-wide window list shared with the app object; assigned in SetMainCntCtrl, so it
    /// is null until then.
    /// </summary>
    private ObservableCollection<clsVMBaseUI> m_WindowList;
    private ctrlMainCntQuaneVel m_MainCntCtrl;
    /// <summary>
    /// Becomes true in SetMainCntCtrl; before that ShowUi only remembers its arguments in the two
    /// startup fields below.
    /// </summary>
    private bool m_Loaded;
    private clsVMBaseUI m_StartupUiViewModel;
    /// <summary>
    /// An add-in kernel UI that stays current across selection changes; SetSelectedProjectNodeItem
    /// does not replace it while it is shown.
    /// </summary>
    private clsVMBaseUI m_ForegroundUiViewModel;
    private IQuaneVelProjectNode m_StartupProjectNode;
    /// <summary>
    /// Guards m_UIViewmodel and m_SetSelectedProjectNodeBlocked; it is taken again inside nested
    /// calls on the same thread, which Monitor locks allow.
    /// </summary>
    private object m_LockObject = new object();
    private bool m_ProgressEnabled = true;
    /// <summary>
    /// Per-descriptor progress keyed by descriptor id; also used as its own lock object in
    /// SetProgress.
    /// </summary>
    private Dictionary<string, float> m_ProgressList = new Dictionary<string, float>();
    private string m_ProjectText = CDEF_PROJECTTEXT;
    private string m_DiagnosisActiveText = CDEF_DIAGNOSIS_ACTIVE;
    private string m_DiagnosisNotActiveText = CDEF_DIAGNOSIS_NOTACTIVE;
    /// <summary>
    /// Raw project name after the TP5/TP6 filter in Project_NameChangeEvent; empty means the
    /// default project text is shown.
    /// </summary>
    private string m_ProjectName = "";
    #endregion

    #region Properties
    #region ICommand

    public ICommand CommandMessages { get; private set; }

    public ICommand CommandProjectPopup { get; private set; }

    public ICommand CommandProjectSelected { get; private set; }

    public ICommand CommandToggleAdvancedView { get; private set; }

    public ICommand CommandToggleReducedView { get; private set; }

    public ICommand CommandToggleSelectMode { get; private set; }

    public ICommand CommandWindowList { get; private set; }

    #endregion

    #region Value
    /// <summary>
    /// Text for the error counter badge: counts up to 998 are shown as digits, and 999 or more
    /// collapse to "..." so the badge keeps its width (e.g. 998 gives "998", 1200 gives "...").
    /// </summary>
    public string ErrorCountStr
    {
      get
      {
        string ret = "";
        if (PWApp.PWBO.ErrorHandler.Collection.Count < 999)
        {
          ret = PWApp.PWBO.ErrorHandler.Collection.Count.ToString();
        }
        else
        {
          ret = "...";
        }
        return ret;
      }
    }

    public bool ErrorsAvailable
    {
      get { return (PWApp.PWBO.ErrorHandler.Collection.Count > 0); }
    }

    /// <summary>
    /// The header is shown when a UI or a selected node exists, but not when the current UI is the
    /// window manager, which has its own headers.
    /// </summary>
    public bool HeaderVisible
    {
      get
      {
        return ((m_UIViewmodel != null || m_SelectedProjectNodeItem != null) && m_UIViewmodel != m_MainCntCtrl.WindowManagerViewModel);
      }
    }

    public bool IsSorted
    {
      get { return false; }
    }

    public List<clsAction> MainActionList
    {
      get { return m_MainActionList; }
    }

    public string ProjectLabel { get; private set; }

    public bool ProgressEnabled
    {
      get
      {
        return m_ProgressEnabled;
      }
      set
      {
        m_ProgressEnabled = value;
      }
    }

    /// <summary>
    /// ProgressVisible depends only on whether the value is above zero, so it is only re-announced
    /// when the old or new value is at or below zero; e.g. 0 to 0.3 and 0.5 to 0 notify it, 0.3 to
    /// 0.5 does not.
    /// </summary>
    public float Progress
    {
      get
      {
        return m_Progress;
      }
      set
      {
        if (m_Progress != value)
        {
          bool progressvalueneedsupdate = false;
          if (m_Progress <= 0.0f || value <= 0.0f)
          {
            progressvalueneedsupdate = true;
          }
          m_Progress = value;
          OnPropertyChanged("Progress");
          if (progressvalueneedsupdate)
          {
            OnPropertyChanged("ProgressVisible");
          }
        }
      }
    }

    public Visibility ProgressVisible
    {
      get
      {
        Visibility ret = Visibility.Collapsed;
        if (m_Progress > 0.0f)
        {
          ret = Visibility.Visible;
        }
        return ret;
      }
    }

    public List<clsAction> ProjectActionList
    {
      get
      {
        return m_ProjectActionList;
      }
      set
      {
        m_ProjectActionList = value;
        OnPropertyChanged("ProjectActionList");
      }
    }

    public clsVMProjectView ProjectView
    {
      get { return m_ViewModelProjectView; }
    }

    /// <summary>
    /// Setting this from bindings always updates the shown UI and the business-layer selection;
    /// callers that need other options use SetSelectedProjectNodeItem directly.
    /// </summary>
    public clsVMNodeItem SelectedProjectNodeItem
    {
      get
      {
        return m_SelectedProjectNodeItem;
      }
      set
      {
        SetSelectedProjectNodeItem(value, true);
      }
    }

    public int UICount
    {
      get
      {
        int ret = 0;
        if (m_WindowList != null)
        {
          ret = m_WindowList.Count;
        }
        return ret;
      }
    }

    /// <summary>
    /// Read under m_LockObject so a hashkey comparison does not see a UI that is being swapped in
    /// the setter.
    /// </summary>
    public string UIHashkey
    {
      get
      {
        string ret = "";
        lock (m_LockObject)
        {
          if (m_UIViewmodel != null)
          {
            ret = m_UIViewmodel.Hashkey;
          }
        }
        return ret;
      }
    }

    public clsVMBaseUI UIViewmodel
    {
      get
      {
        return m_UIViewmodel;
      }
      // Swaps the current UI, disposing the previous one only if it is not in the window list,
      // because list entries are disposed when they are removed from the list; notifications are
      // raised outside the lock.
      private set
      {
        if (m_UIViewmodel != value)
        {
          lock (m_LockObject)
          {
            if (m_UIViewmodel != null)
            {
              bool disposeui = true;
              // Reference comparison over the shared list decides ownership of the old view model.
              foreach (clsVMBaseUI windowlistitem in m_WindowList)
              {
                if (windowlistitem == m_UIViewmodel)
                {
                  disposeui = false;
                  break;
                }
              }
              // if it is not in the list, we dispose it, otherwise it is done in the windowlist
              // removing procedure!
              if (disposeui)
              {
                m_UIViewmodel.Dispose();
              }
            }
            m_UIViewmodel = value;
            ((QuaneVelNetWPF.App)Application.Current).SetCurrentUi(m_UIViewmodel);
          }
          OnPropertyChanged("UIViewmodel");
          OnPropertyChanged("HeaderVisible");
          OnPropertyChanged("UIHashkey");
        }
      }
    }

    public string UserRoleString
    {
      get;
      private set;
    }

    #endregion
    #endregion

    #region Construction
    /// <summary>
    /// Builds the project ribbon and main ribbon, restores the project-view flags from the
    /// registry, wires commands and business-layer events, and finally applies the app's current
    /// language so captions, labels and the diagnosis button start out translated.
    /// </summary>
    public clsVMMainCntQuaneVel()
      : base()
    {
      #region Baue die Unter-Menüband-Buttons
      m_ProjectActionList = new List<clsAction>();

      m_DiagnosisAction = new clsAction("btDiagnose", m_DiagnosisNotActiveText, "ImageButtonDiagnose", Action_Diagnosis);
      // Translation is off for this action because its caption depends on the diagnosis state;
      // UpdateDiagnosisButton picks between the two translated texts.
      m_DiagnosisAction.SupportsTranslation = false;
      PWApp.PWBO.Diagnosis.ActiveEvent += Diagnosis_ActiveEvent;

      m_ProjectActionList.Add(m_DiagnosisAction);
      #endregion
      #region Build the main-ribbon buttons
      UpdateMainActionList();
      #endregion

      m_ViewModelProjectView = new clsVMProjectView();
      Exception exception = null;
      // Registry values are stored as "1" or "0" by TryClose; a missing value defaults to "0" and
      // any text that ToInt cannot parse falls back to 0, both giving false.
      m_ViewModelProjectView.AdvancedView = ToolFunctions.ToInt(clsRegistry.GetRegValueString(PWApp.PWPO.SystemInformation.KeySettings, typeof(clsVMMainCntQuaneVel).Name, "", "AdvancedView", "0")
        , 0, ref exception) != 0;
      m_ViewModelProjectView.ReducedView = ToolFunctions.ToInt(clsRegistry.GetRegValueString(PWApp.PWPO.SystemInformation.KeySettings, typeof(clsVMMainCntQuaneVel).Name, "", "ReducedView", "0")
        , 0, ref exception) != 0;

      #region Init commands
      CommandMessages = new clsCommand(CommandMessages_Action);
      CommandToggleAdvancedView = new clsCommand(CommandToggleAdvancedView_Action);
      CommandToggleReducedView = new clsCommand(CommandToggleReducedView_Action);
      CommandProjectPopup = new clsCommand(CommandProjectPopup_Action);
      CommandProjectSelected = new clsCommand(CommandProjectSelected_Action);
      CommandWindowList = new clsCommand(CommandWindowList_Action);
      CommandToggleSelectMode = new clsCommand(CommandToggleSelectMode_Action);
      #endregion

      // hook events
      PWApp.PWBO.Project.NameChangeEvent += Project_NameChangeEvent;

      // Keeps the tree selection in step when something other than this view model changes the
      // selected project node.
      PWApp.PWBO.SetSelectedProjectNodeEvent += PWBO_SetSelectedProjectNodeEvent;

      PWID.Interfaces.IQuaneVelErrorHandler errorhandler = ((QuaneVelNetWPF.App)Application.Current).PWApp.PWBO.ErrorHandler;
      errorhandler.ClearEvent += ErrorHandler_ClearEvent;
      errorhandler.AddEvent += ErrorHandler_AddEvent;

      // With authentication on, the header shows the user name; otherwise the string stays empty.
      if (PWApp.PWUA.UserAuthenticationActive)
      {
        UserRoleString = PWApp.PWUA.UserName;
      }
      else
      {
        UserRoleString = "";
      }

      // get the current language from the application to have a start language
      SetLanguage(((QuaneVelNetWPF.App)Application.Current).MainLanguage);
    }
    #endregion Construction

    #region Public
    /// <summary>
    /// Called when the main content becomes visible; if no startup UI is pending it reapplies the
    /// current selection with forceset so the tree expands to it, without pushing the selection
    /// back to the business layer.
    /// </summary>
    public void ShowMainContent()
    {
      if (m_StartupUiViewModel == null)
      {
        SetSelectedProjectNodeItem(SelectedProjectNodeItem, true, true, false);
      }

      // show the add-device control in docked window view
      if (PWApp.DockedWindowView)
      {
        ((QuaneVelNetWPF.App)Application.Current).ShowUi("ADDDEVICE", typeof(ctrlAddDeviceUI), PWApp.PWBO.SelectedProjectNode);
      }
    }
    #endregion Public
    
    /// <summary>
    /// Rebuilds the main ribbon from scratch, so it must be followed by SetLanguage (as in
    /// Action_AddinOptions) because the new actions only carry their default captions.
    /// </summary>
    private void UpdateMainActionList()
    {
      #region Build the Main-Action-List
      m_MainActionList = new List<clsAction>();
      // The registry switch defaults to "YES" and is compared in upper case, so "yes" also enables
      // the wizard; any other value gives the classic New/Open buttons.
      if (clsRegistry.GetRegValue(PWApp.PWPO.SystemInformation.KeySettings, "", "", "WizardButton", "YES").ToString().ToUpper() == "YES")
      {
        m_MainActionList.Add(new clsActionNewProject(
          "btWizard",
          "Home",
          "ImageButtonWizard",
          Action_Wizard,
          true
          ));
      }
      else
      {
        // Without the wizard, only planners get a New project button, but every user gets Open.
        if (PWApp.UserRoleFlag(QuaneVelEnumUserRole.planner))
        {
          m_MainActionList.Add(new clsActionNewProject(
            null,
            true
            ));
        }
        m_MainActionList.Add(new clsAction("btOpen", "Open project", "ImageButtonOpenProject", Action_Open));
      }
      if (PWApp.UserRoleFlag(QuaneVelEnumUserRole.operator_))
      {
        m_MainActionList.Add(new clsAction("btSave", "Save project", "ImageButtonSaveProjectMain", Action_Save));
      }
      // Addins
      ContextMenu contextMenu = new ContextMenu();
      AddAddinMenus(contextMenu.Items, QuaneVelEnumMenuTyp.mainmenuaddins);
      if (contextMenu.Items.Count > 0)
      {
        m_MainActionList.Add(new clsAction("btAddins", "Addins", "ImageButtonAddins", Action_Addins));
      }

      m_MainActionList.Add(new clsAction("btSettings", "Settings", "ImageButtonSettings", Action_Settings));

      OnPropertyChanged("MainActionList");
      #endregion
    }

    #region Interfaces.IChildWindow
    /// <summary>
    /// Closes the current UI only when its hashkey matches; a request for any other UI is ignored
    /// here.
    /// </summary>
    public void CloseUi(string hashkey)
    {
      lock (m_LockObject)
      {
        if (UIViewmodel != null && UIViewmodel.Hashkey == hashkey)
        {
          m_MainCntCtrl.ShowUi(null);
          UIViewmodel = null;
        }
      }
    }
    #endregion

    #region clsVMMainCnt
    /// <summary>
    /// Leaving the main content also ends multi-select mode so the tree returns to single
    /// selection.
    /// </summary>
    public override void HideMainCnt()
    {
      base.HideMainCnt();

      // close select mode at the project view
      m_ViewModelProjectView.IsSelectModeActive = false;
    }

    /// <summary>
    /// Translates both ribbon lists and the three label texts, then reapplies the diagnosis caption
    /// and project label because they were built from the previous texts.
    /// </summary>
    public override void SetLanguage(PWUtil.Language.Classes.Language language)
    {
      base.SetLanguage(language);

      // project actions
      foreach (clsAction action in m_ProjectActionList)
      {
        action.SetLanguage(language, CLNGSECTION);
      }

      // main-cnt actions
      foreach (clsAction action in m_MainActionList)
      {
        action.SetLanguage(language, CLNGSECTION);
      }

      // information-text
      m_ProjectText = language.GetString(CLNGSECTION, "lblProject", CDEF_PROJECTTEXT);
      m_DiagnosisActiveText = language.GetString(CLNGSECTION, "lblDiagnosisActive", CDEF_DIAGNOSIS_ACTIVE);
      m_DiagnosisNotActiveText = language.GetString(CLNGSECTION, "lblDiagnosisNotActive", CDEF_DIAGNOSIS_NOTACTIVE);
      // refresh the error button with new language
      UpdateDiagnosisButton();
      UpdateProjectLabel();
    }

    /// <summary>
    /// Attaches the control and finishes start-up; UIViewmodel and SetSelectedProjectNodeItem rely
    /// on m_MainCntCtrl and the header view model, so nothing UI-related works before this runs.
    /// </summary>
    public override void SetMainCntCtrl(ctrlMainCnt maincntctrl)
    {
      m_MainCntCtrl = (ctrlMainCntQuaneVel)maincntctrl;

      m_ViewModelWindowHeader = m_MainCntCtrl.ctrlWindowHeader.ViewModel;

      m_WindowList = ((QuaneVelNetWPF.App)Application.Current).WindowList;
      // Subscribing here lets removals from the shared list close the current UI; see
      // WindowList_CollectionChanged.
      m_WindowList.CollectionChanged += WindowList_CollectionChanged;
      OnPropertyChanged("UICount");

      // In docked mode the window manager is opened over the existing list and made current if it
      // already holds windows.
      if (PWApp.DockedWindowView)
      {
        m_MainCntCtrl.OpenWindowManager(m_WindowList);

        // show the first window in the list
        if (m_WindowList.Count > 0)
        {
          m_MainCntCtrl.ShowUi(m_MainCntCtrl.WindowManagerViewModel);
          UIViewmodel = m_MainCntCtrl.WindowManagerViewModel;
        }
      }

      // Must be set before the replay below, otherwise ShowUi would just store its arguments
      // again.
      m_Loaded = true;

      // The base call runs before the startup replay so the replayed UI is shown on a fully
      // initialised control.
      base.SetMainCntCtrl(maincntctrl);

      // is something set to be displayed at initialization - show it
      if (m_StartupUiViewModel != null)
      {
        clsVMBaseUI startupuiviewmodel = m_StartupUiViewModel;
        IQuaneVelProjectNode startupprojectnode = m_StartupProjectNode;
        // have to be done before, otherwise ShowUi will not be executed
        m_StartupUiViewModel = null; 
        m_StartupProjectNode = null;
        ShowUi(startupuiviewmodel, startupprojectnode);
      }
      else
      {
        // show default screen
        SetSelectedProjectNodeItem(SelectedProjectNodeItem, true, true, false, true);
      }
    }

    /// <summary>
    /// Keeps one value per descriptor id and shows their average as the overall progress; a value
    /// of zero or less removes the descriptor. Example: ids A at 0.4 and B at 0.8 give 0.6; B then
    /// reports 0, is removed, and Progress becomes 0.4.
    /// </summary>
    public override void SetProgress(IQuaneVelDescriptor desc, float progress)
    {
      clsVMNodeItem item = null;
      float newprogress = 0.0f;

      lock (m_ProgressList)
      {
        if (progress <= 0)
        {
          if (m_ProgressList.ContainsKey(desc.Id))
          {
            m_ProgressList.Remove(desc.Id);
          }
        }
        else
        {
          m_ProgressList[desc.Id] = progress;
        }

        if (m_ProgressList.Count > 0)
        {
          foreach (KeyValuePair<string, float> kvp in m_ProgressList)
          {
            newprogress += kvp.Value;
          }
          // Averaging only when entries exist keeps newprogress at 0 for an empty dictionary,
          // which hides the progress bar.
          newprogress /= m_ProgressList.Count;
        }
      }

      // Device-info descriptors update their own tree item; any other descriptor's progress is
      // shown on the selected item instead.
      if (desc != null
        && desc.ObjectTyp == QuaneVelEnumObjectTyp.PwDeviceinfo)
      {
        item = m_ViewModelProjectView.GetItemByProjectnodeId(desc.Id);
      }
      else
      {
        item = SelectedProjectNodeItem;
      }
      if (item != null)
      {
        // The item gets the raw value for this descriptor, not the average.
        item.Progress = progress;
      }
      Progress = newprogress;
    }

    /// <summary>
    /// Central selection routine: stores the item, optionally expands and selects it in the tree
    /// (forceset), picks and shows a matching UI (updateui), and optionally pushes the node to the
    /// business layer (updatepwselection). It does nothing until SetMainCntCtrl has set the header
    /// view model, and a nested call while one is running returns at once without effect.
    /// </summary>
    public void SetSelectedProjectNodeItem(clsVMNodeItem item, bool updateui,
      bool forceset = false, bool updatepwselection = true, bool initialcall = false)
    {
      if (m_ViewModelWindowHeader != null)
      {
        bool setselectedprojectnodeblocked = false;
        // The flag is tested and set in one locked step so only one caller proceeds; it is cleared
        // in the finally block even if an exception escapes.
        lock (m_LockObject)
        {
          setselectedprojectnodeblocked = m_SetSelectedProjectNodeBlocked;
          if (!setselectedprojectnodeblocked)
          {
            m_SetSelectedProjectNodeBlocked = true;
          }
        }

        if (!setselectedprojectnodeblocked)
        {
          try
          {
            #region Deselect previously selected item
            // previously selected object has to be viewed as an unselect - even in case
            // of setting this view default
            if (item == null && m_SelectedProjectNodeItem != null)
            {
              m_SelectedProjectNodeItem.IsSelected = false;
            }
            #endregion

            // set the current object
            m_SelectedProjectNodeItem = item;
            // if set -> bring the treeview into the right state
            if (forceset && m_SelectedProjectNodeItem != null)
            {
              m_ViewModelProjectView.ExpandParents(m_SelectedProjectNodeItem);
              m_SelectedProjectNodeItem.IsSelected = true;
            }
            // The header always follows the selection, even when the UI itself is left unchanged.
            m_ViewModelWindowHeader.NodeItem = item;

            if (updateui)
            {
              clsVMQuaneVelUI vmquanevelui = UIViewmodel as clsVMQuaneVelUI;
              // if the current UI has an active viewmodel
              if (vmquanevelui != null)
              {
                // if the current ui viewmodel is foreground ui (foreground ui is only set
                // at app-startup) - it is irrelevant if the new node item is the same or different,
                // the foregroundui is set as active ui, so we don`t need any updateui
                // if item viewmodelproject node and the uiviewmodel project node are the same
                // it is not necessary to update the ui for the project-node, too!!
                if (vmquanevelui == m_ForegroundUiViewModel
                  || (item != null
                    && vmquanevelui.Source != null
                    && item.ProjectNode == vmquanevelui.Source))
                {
                  updateui = false;
                }
              }
            }

            if (updateui)
            {
              Exception exception = null;
              clsVMBaseUI uiviewmodel = UIViewmodel;
              try
              {
                lock (m_LockObject)
                {
                  // show window manager - used container
                  if (m_MainCntCtrl.WindowManagerViewModel != null)
                  {
                    m_MainCntCtrl.ShowUi(m_MainCntCtrl.WindowManagerViewModel);
                    uiviewmodel = m_MainCntCtrl.WindowManagerViewModel;
                  }
                  else
                  {
                    IQuaneVelProjectNode item_projectnode = null;
                    ObservableCollection<clsVMBaseUI> wlist_filtered = null;
                    // if node item is given - use it for the filter projectnode, if not use all
                    // window list entries - else
                    if (item != null)
                    {
                      item_projectnode = item.ProjectNode;
                      wlist_filtered = ((QuaneVelNetWPF.App)Application.Current)
                        .GetFilteredWindowList(item_projectnode);
                    }
                    else if (initialcall)
                    {
                      wlist_filtered = ((QuaneVelNetWPF.App)Application.Current)
                        .GetFilteredWindowList(null, true);
                    }
                    else
                    {
                      wlist_filtered = new ObservableCollection<clsVMBaseUI>();
                    }
                    // a single window (or the initial call) -> show the first window
                    if (wlist_filtered.Count == 1
                      || (initialcall && wlist_filtered.Count > 1))
                    {
                      uiviewmodel = wlist_filtered[0];
                      m_MainCntCtrl.ShowUi(uiviewmodel);
                    }
                    // if more window exist - show the window list indivdually for this node
                    else if (wlist_filtered.Count > 1)
                    {
                      // An already shown window-list UI is reused and only its filter changes, so
                      // no new UI is created or disposed.
                      clsVMWindowListUI vmwindowlist = m_UIViewmodel as clsVMWindowListUI;
                      bool changed = false;
                      if (vmwindowlist == null)
                      {
                        vmwindowlist = new clsVMWindowListUI();
                        changed = true;
                      }
                      vmwindowlist.SetSelectedProjectNodeFilter(item_projectnode);
                      if (changed)
                      {
                        m_MainCntCtrl.ShowUi(vmwindowlist);
                        uiviewmodel = vmwindowlist;
                      }
                    }
                    // if no window exists - show the add device UI (if it is not shown already)
                    else if (!(UIViewmodel is clsVMAddDeviceUI))
                    {
                      if (PWApp.UserRoleFlag(QuaneVelEnumUserRole.operator_)
                        && !((QuaneVelNetWPF.App)Application.Current).CloseUIsAndReturnToHomeScreen)
                      {
                        clsVMAddDeviceUI uiviewmodeladd = ((QuaneVelNetWPF.App)Application.Current).ShowUi("ADDDEVICE", typeof(ctrlAddDeviceUI), PWApp.PWBO.SelectedProjectNode) as clsVMAddDeviceUI;
                        uiviewmodeladd.SetProjectNode(item_projectnode);
                        uiviewmodel = uiviewmodeladd;
                        m_MainCntCtrl.ShowUi(uiviewmodel);
                      }
                    }
                    else if (UIViewmodel is clsVMAddDeviceUI)
                    {
                      clsVMAddDeviceUI uiviewmodeladd = UIViewmodel as clsVMAddDeviceUI;
                      uiviewmodeladd.SetProjectNode(item_projectnode);
                      uiviewmodel = uiviewmodeladd;
                    }

                    // On the first call an add-in kernel UI becomes the foreground UI, so later
                    // selections leave it in place.
                    if (initialcall)
                    {
                      // check if the shown project is an addin project and we should set this ActiveUI
                      clsVMQuaneVelUI vmquanevelui = uiviewmodel as clsVMQuaneVelUI;
                      if (vmquanevelui != null
                        && vmquanevelui.Source is IQuaneVelAddinKernel)
                      {
                        m_ForegroundUiViewModel = vmquanevelui;
                      }
                    }
                  }
                }
              }
              catch (Exception ex)
              {
                // Errors from building the UI are reported once after the lock is released, and
                // the current UI stays unchanged.
                exception = ex;
              }
              if (exception != null)
              {
                clsQuaneVelHelpers.ShowErrorMessage(PWApp.PWPO, "ShowUi Error", exception);
              }
              else
              {
                // The new UI is assigned outside m_LockObject; the setter takes the lock itself.
                UIViewmodel = uiviewmodel;
                // set the same UI at the header-UI too
                if (uiviewmodel != null)
                {
                  m_ViewModelWindowHeader.SetUIViewModel(uiviewmodel);
                }
                else
                {
                  m_ViewModelWindowHeader.SetUIViewModel(null);
                }
              }
            }

            if (updatepwselection)
            {
              IQuaneVelProjectNode projectnode = null;
              if (m_SelectedProjectNodeItem != null)
              {
                projectnode = m_SelectedProjectNodeItem.ProjectNode;
              }
              // Pushes the node to the business layer and waits for completion; a null result
              // means there is nothing to wait for.
              IAsyncResult asyncresult = PWApp.PWBO.BeginSetSelectedProjectNode(clsGuid.GetGuid(false), projectnode, null, null);
              if (asyncresult != null)
              {
                PWApp.PWBO.EndSetSelectedProjectNode(asyncresult);
              }
            }

            OnPropertyChanged("SelectedProjectNodeItem");
            OnPropertyChanged("HeaderVisible");
          }
          catch (Exception e)
          {
            throw (e);
          }
          finally
          {
            lock (m_LockObject)
            {
              m_SetSelectedProjectNodeBlocked = false;
            }
          }
        }
      }
    }

    /// <summary>
    /// Asks the presentation layer to run the default UI action for the item's node.
    /// </summary>
    public void ShowDefaultUI(clsVMNodeItem item)
    {
      PWApp.PWPO.Action.DoProjectNodeAction(clsGuid.GetGuid(false), item.ProjectNode, QuaneVelEnumUserinterfaceType.Default, "");
    }

    /// <summary>
    /// Makes a UI current. Before SetMainCntCtrl it only stores the arguments for later replay;
    /// afterwards it syncs the business-layer selection, closes a previous UI that is not kept in
    /// the window list, shows the new UI through the window manager or directly, syncs the tree
    /// selection and sets the header.
    /// </summary>
    public void ShowUi(clsVMBaseUI uiviewmodel, IQuaneVelProjectNode projectnode = null)
    {
      // if not loaded - do nothing (memorize the parameters for loading)
      if (!m_Loaded)
      {
        m_StartupUiViewModel = uiviewmodel;
        m_StartupProjectNode = projectnode;
        // check if the shown project is an addin project and we should set this ActiveUI
        clsVMQuaneVelUI vmquanevelui = uiviewmodel as clsVMQuaneVelUI;
        if (vmquanevelui != null
          && vmquanevelui.Source is IQuaneVelAddinKernel)
        {
          m_ForegroundUiViewModel = vmquanevelui;
          // An add-in kernel UI passed before loading also becomes the foreground UI.
          return;
        }
      }
      else
      {
        clsVMNodeItem item = null;

        // only applicable for clsVMQuaneVelUI style elements
        clsVMQuaneVelUI vmquanevelui = uiviewmodel as clsVMQuaneVelUI;
        // Without an explicit node, a UI whose source is itself a project node supplies the node.
        if ((projectnode == null) && (vmquanevelui != null) && (vmquanevelui.Source is IQuaneVelProjectNode))
        {
          projectnode = vmquanevelui.Source as IQuaneVelProjectNode;
        }

        // Pushes the node to the business layer first and waits for it, so the tree sync further
        // down sees a consistent selection.
        IAsyncResult asyncresult = PWApp.PWBO.BeginSetSelectedProjectNode(clsGuid.GetGuid(false), projectnode, null, null);
        if (asyncresult != null)
        {
          PWApp.PWBO.EndSetSelectedProjectNode(asyncresult);
        }

        // close ui except
        // - uiviewmodel is <null>
        // - uiviewmodel is the same as it should currently be displayed
        // - the previous ui didn`t want to go into the windowlist
        // - the previous ui was the windowmanagercontrol itself
        if (UIViewmodel != null
            && UIViewmodel != uiviewmodel
            && !UIViewmodel.AddToWindowList
            && m_MainCntCtrl.WindowManagerViewModel != UIViewmodel)
        {
          // CloseUI takes the hashkey as parameter
          string hashkey = UIViewmodel.Hashkey;
          ((QuaneVelNetWPF.App)Application.Current).CloseUI(hashkey);
        }

        #region clsVMQuaneVelUI set m_ForegroundUiViewModel
        // an addin kernel UI becomes the foreground UI, any other clsVMQuaneVelUI resets it
        if (vmquanevelui != null)
        {
          if (vmquanevelui.Source is IQuaneVelAddinKernel)
          {
            m_ForegroundUiViewModel = vmquanevelui;
          }
          else
          {
            m_ForegroundUiViewModel = null;
          }
        }
        #endregion

        lock (m_LockObject)
        {
          // UIs kept in the window list, and the add-device UI, go into the dock manager when one
          // exists; all other UIs replace the main area directly.
          if (uiviewmodel.AddToWindowList
            || uiviewmodel is clsVMAddDeviceUI)
          {
            if (m_MainCntCtrl.WindowManagerViewModel != null)
            {
              if (UIViewmodel != m_MainCntCtrl.WindowManagerViewModel)
              {
                m_MainCntCtrl.ShowUi(m_MainCntCtrl.WindowManagerViewModel);
                UIViewmodel = m_MainCntCtrl.WindowManagerViewModel;
              }
              ((ctrlWindowDockManager)m_MainCntCtrl.WindowManagerViewModel.UI).ShowWindow(uiviewmodel);
            }
            else
            {
              // first of all show the ui
              m_MainCntCtrl.ShowUi(uiviewmodel);
              // secondly set the current ui
              UIViewmodel = uiviewmodel;
            }
          }
          else
          {
            // first of all show the ui
            m_MainCntCtrl.ShowUi(uiviewmodel);
            // secondly set the current ui
            UIViewmodel = uiviewmodel;
          }
        }

        if (projectnode == null)
        {
          if (uiviewmodel is clsVMQuaneVelUI
            && ((clsVMQuaneVelUI)uiviewmodel).Source is IQuaneVelProjectNode)
          {
            item = m_ViewModelProjectView.GetItemByProjectnodeId(((clsVMQuaneVelUI)uiviewmodel).Source.Id);
          }
        }
        else
        {
          item = m_ViewModelProjectView.GetItemByProjectnodeId(projectnode.Id);
        }
        // The tree is synced without updating the UI again and without pushing back to the
        // business layer, which ShowUi already did.
        if (item != m_SelectedProjectNodeItem)
        {
          SetSelectedProjectNodeItem(item, false, true, false);
        }

        // if no window manager - set header
        if (m_MainCntCtrl.WindowManagerViewModel == null
          || uiviewmodel != null && !uiviewmodel.AddToWindowList)
        {
          m_ViewModelWindowHeader.SetUIViewModel(uiviewmodel);
        }
        else
        { 
          m_ViewModelWindowHeader.SetUIViewModel(null);
        }
      }
    }

    /// <summary>
    /// Persists the two project-view flags as "1"/"0" for the constructor to read back, then clears
    /// the shown UI, which disposes it if it is not in the window list, before the base close runs.
    /// </summary>
    public override bool TryClose()
    {
      // save ProjectView properties to the registry
      clsRegistry.SetRegValue(PWApp.PWPO.SystemInformation.KeySettings, typeof(clsVMMainCntQuaneVel).Name, "", "AdvancedView",
        m_ViewModelProjectView.AdvancedView ? "1" : "0");
      clsRegistry.SetRegValue(PWApp.PWPO.SystemInformation.KeySettings, typeof(clsVMMainCntQuaneVel).Name, "", "ReducedView",
        m_ViewModelProjectView.ReducedView ? "1" : "0");
      lock (m_LockObject)
      {
        m_MainCntCtrl.ShowUi(null);
        UIViewmodel = null;
      }
      return base.TryClose();
    }
    #endregion clsVMMainCnt

    #region Business functions

    /// <summary>
    /// Switches image and translated caption by the current diagnosis state; called from
    /// SetLanguage and from the diagnosis state event.
    /// </summary>
    private void UpdateDiagnosisButton()
    {
      if (PWApp.PWBO.Diagnosis.Active)
      {
        m_DiagnosisAction.ImageName = "ImageButtonDiagnoseActive";
        m_DiagnosisAction.Caption = m_DiagnosisActiveText;
      }
      else
      {
        m_DiagnosisAction.ImageName = "ImageButtonDiagnose";
        m_DiagnosisAction.Caption = m_DiagnosisNotActiveText;
      }
    }

    // update the project label (can be change due to language change or project name change
    private void UpdateProjectLabel()
    {
      // set the new project label (if no name exist - use default)
      if (string.IsNullOrEmpty(m_ProjectName))
      {
        // Example: a name like "Plant.ext" gives the label "Plant"; an empty name gives the
        // translated default project text.
        ProjectLabel = m_ProjectText;
      }
      else
      {
        ProjectLabel = Path.GetFileNameWithoutExtension(m_ProjectName);
      }
      OnPropertyChanged("ProjectLabel");
    }

    #endregion Business functions

    #region Command Action

    /// <summary>
    /// Opens the add-in menu under the clicked element; the parameter must be a UIElement,
    /// otherwise nothing happens.
    /// </summary>
    private void Action_Addins(clsAction action, object parameter)
    {
      try
      {
        PWUtil5.PWDebug.TraceIn();
        // cast to UIElement
        UIElement uielement = parameter as UIElement;
        if (uielement != null)
        {
          ContextMenu contextMenu = new ContextMenu();

          AddAddinMenus(contextMenu.Items, QuaneVelEnumMenuTyp.mainmenuaddins);
          if (contextMenu.Items.Count > 0)
          {
            contextMenu.PlacementTarget = uielement;
            contextMenu.IsOpen = true;
          }
          else
          {
            ((QuaneVelNetWPF.App)Application.Current).MessageBox("No addin menus available.");
          }
        }
        PWUtil5.PWDebug.TraceOut();
      }
      catch (Exception e) { PWUtil5.PWDebug.ShowException(e); }
    }

    /// <summary>
    /// Builds a menu from an optional stop action (only while diagnosis runs) plus diagnosis
    /// add-ins: no items shows a message, one item runs its command directly, more items open the
    /// menu under the clicked element.
    /// </summary>
    private void Action_Diagnosis(clsAction action, object parameter)
    {
      try
      {
        PWUtil5.PWDebug.TraceIn();
        ContextMenu contextMenu = new ContextMenu();

        #region Stop cyclic update
        if (PWApp.PWBO.Diagnosis.Active)
        {
          Action<clsAction> cancel = (clsAction cbaction) =>
          {
            // cancel the cyclic diagnosis update (runs in the background)
            PWApp.PWBO.Diagnosis.BeginCancelDiagnosisUpdate(clsGuid.GetGuid(false), null, null);
          };
          clsAction stopaction = new clsAction("Stop cyclic read", cancel);
          contextMenu.Items.Add(stopaction.GetMenuItem(true));
        }
        #endregion

        AddAddinMenus(contextMenu.Items, QuaneVelEnumMenuTyp.diagnosis);

        // if it is empty - display a warning because the command was actually fired
        // by the user (if no item exist - the menu button shouldn`t be active)
        if (contextMenu.Items.Count == 0)
        {
          ((QuaneVelNetWPF.App)Application.Current).MessageBox("No diagnosis function available.");
        }
        // if just a single item exist - execute this command directly without the drop-down menu
        else if (contextMenu.Items.Count == 1)
        {
          ((MenuItem)contextMenu.Items[0]).Command.Execute(parameter);
        }
        else
        {
          // cast to UIElement
          UIElement uielement = parameter as UIElement;
          if (uielement != null)
          {
            contextMenu.PlacementTarget = uielement;
            contextMenu.IsOpen = true;
          }
        }
        PWUtil5.PWDebug.TraceOut();
      }
      catch (Exception e) { PWUtil5.PWDebug.ShowException(e); }
    }

    /// <summary>
    /// Replaces the main content with the full-screen startup wizard, seeded with the project name
    /// remembered by the wizard action when it is a new-project action.
    /// </summary>
    private void Action_Wizard(clsAction action)
    {
      try
      {
        PWUtil5.PWDebug.TraceIn();

        string projectname = "";
        clsActionNewProject newprojectaction = action as clsActionNewProject;
        if (newprojectaction != null)
        {
          projectname = newprojectaction.LastProjectName;
        }

        ((QuaneVelNetWPF.App)Application.Current).SetMainCnt(
          ctrlMainCntFullscreenContainer.FactoryCreateControl(
            ((QuaneVelNetWPF.App)Application.Current).VMMainWnd.MainContent,
            ctrlUIStartupWizard.FactoryCreateControl(projectname),
            false, false, true));
        PWUtil5.PWDebug.TraceOut();
      }
      catch (Exception e) { PWUtil5.PWDebug.ShowException(e); }
    }

    /// <summary>
    /// Opens a menu with open-project, open-template, open add-ins and up to five recent files
    /// under the clicked element.
    /// </summary>
    private void Action_Open(clsAction action, object parameter)
    {
      try
      {
        PWUtil5.PWDebug.TraceIn();
        // cast to UIElement
        UIElement uielement = parameter as UIElement;
        if (uielement != null)
        {
          ContextMenu contextMenu = new ContextMenu();

          #region LanguageLabels

          PWUtil.Language.Classes.Language lang = ((QuaneVelNetWPF.App)Application.Current).MainLanguage;

          // open project
          clsAction openProject = new clsActionOpenProject(null);
          openProject.SetLanguage(lang, CLNGSECTION);
          contextMenu.Items.Add(openProject.GetMenuItem());

          // open template file
          clsAction openTemplate = new clsAction("btTemplateOpen", "Open template", "", Action_OpenTemplate, true);
          openTemplate.SetLanguage(lang, CLNGSECTION);
          contextMenu.Items.Add(openTemplate.GetMenuItem(true));
          #endregion

          AddAddinMenus(contextMenu.Items, QuaneVelEnumMenuTyp.appsmenuprojectopen);

          #region recentfilelist
          if (((QuaneVelNetWPF.App)Application.Current).RecentFileList.Count > 0)
          {
            contextMenu.Items.Add(new Separator());
            // Recent entries are numbered from 1 and capped at five; e.g. eight recent files give
            // items "1 " to "5 " and the rest are skipped.
            for (int i = 1; i <= ((QuaneVelNetWPF.App)Application.Current).RecentFileList.Count; i++)
            {
              if (i > 5)
              {
                break;
              }
              contextMenu.Items.Add(
                new clsActionOpenFile(
                  ((QuaneVelNetWPF.App)Application.Current).RecentFileList[i - 1].Filename,
                  i + " ")
                .GetMenuItem());
            }
          }
          #endregion

          contextMenu.PlacementTarget = uielement;
          contextMenu.IsOpen = true;
        }
        PWUtil5.PWDebug.TraceOut();
      }
      catch (Exception e) { PWUtil5.PWDebug.ShowException(e); }
    }

    /// <summary>
    /// The last constructor argument enables each entry by role: plain Save needs the planner role,
    /// Save as and Save as template need the operator role.
    /// </summary>
    private void Action_Save(clsAction action, object parameter)
    {
      try
      {
        PWUtil5.PWDebug.TraceIn();
        // cast to UIElement
        UIElement uielement = parameter as UIElement;
        if (uielement != null)
        {
          ContextMenu contextMenu = new ContextMenu();

          #region LanguageLabels

          PWUtil.Language.Classes.Language lang = ((QuaneVelNetWPF.App)Application.Current).MainLanguage;

          clsAction menuaction = null;

          // save project
          menuaction = new clsAction("btProjectSave", "Save", "", Action_SaveProject, PWApp.UserRoleFlag(QuaneVelEnumUserRole.planner));
          menuaction.SetLanguage(lang, CLNGSECTION);
          contextMenu.Items.Add(menuaction.GetMenuItem());

          // save project as
          menuaction = new clsAction("btProjectSaveAs", "Save as ...", "", Action_SaveAsProject, PWApp.UserRoleFlag(QuaneVelEnumUserRole.operator_));
          menuaction.SetLanguage(lang, CLNGSECTION);
          contextMenu.Items.Add(menuaction.GetMenuItem());

          // save as template
          menuaction = new clsAction("btTemplateSaveAs", "Save as template ...", "", Action_SaveAsTemplate, PWApp.UserRoleFlag(QuaneVelEnumUserRole.operator_));
          menuaction.SetLanguage(lang, CLNGSECTION);
          contextMenu.Items.Add(menuaction.GetMenuItem());
          #endregion

          contextMenu.PlacementTarget = uielement;
          contextMenu.IsOpen = true;
        }
        PWUtil5.PWDebug.TraceOut();
      }
      catch (Exception e) { PWUtil5.PWDebug.ShowException(e); }
    }

    /// <summary>
    /// Builds the settings menu; the first two entries offer the opposite of the current colour
    /// mode and window mode, so each click switches.
    /// </summary>
    private void Action_Settings(clsAction action, object parameter)
    {
      try
      {
        PWUtil5.PWDebug.TraceIn();
        // cast to UIElement
        UIElement uielement = parameter as UIElement;
        if (uielement != null)
        {
          ContextMenu contextMenu = new ContextMenu();

          #region LanguageLabels

          PWUtil.Language.Classes.Language lang = ((QuaneVelNetWPF.App)Application.Current).MainLanguage;

          clsAction menuaction = null;

          // colormode light / dark
          if ((PWApp.ProgramParameterRepresentationMode == enumRepresentation.dark))
          {
            menuaction = new clsAction("btLightMode", "Lightmode", "", Action_ColorMode, true);
          }
          else
          {
            menuaction = new clsAction("btDarkMode", "Darkmode", "", Action_ColorMode, true);
          }
          menuaction.SetLanguage(lang, CLNGSECTION);
          contextMenu.Items.Add(menuaction.GetMenuItem());

          // window manager style
          if (PWApp.DockedWindowView)
          {
            menuaction = new clsAction("btSingleWindowMode", "Single window mode", "", Action_Windowmanager, true);
          }
          else
          {
            menuaction = new clsAction("btTabbedWindowMode", "Tabbed window mode", "", Action_Windowmanager, true);
          }
          menuaction.SetLanguage(lang, CLNGSECTION);
          contextMenu.Items.Add(menuaction.GetMenuItem());


          // options
          menuaction = new clsAction("btOptions", "Options", "", Action_Options, true);
          menuaction.SetLanguage(lang, CLNGSECTION);
          contextMenu.Items.Add(menuaction.GetMenuItem());

          // Add-in and user administration appear only for administrators; the device catalogue
          // entry is there for everyone.
          if (PWApp.UserRoleFlag(QuaneVelEnumUserRole.administrator))
          {
            // configure addins
            menuaction = new clsAction("btAddinAdministration", "Add-Ins", "", Action_AddinOptions, true);
            menuaction.SetLanguage(lang, CLNGSECTION);
            contextMenu.Items.Add(menuaction.GetMenuItem());

            // user administration
            menuaction = new clsAction("btUserAdministration", "User administration", "", Action_UserAdministration, true);
            menuaction.SetLanguage(lang, CLNGSECTION);
            contextMenu.Items.Add(menuaction.GetMenuItem());
          }

          // configure device catalogue
          
          menuaction = new clsAction("btDeviceCatalogueAdministration", "Device catalogue administration", "", Action_DeviceCatalogueAdmin, true);
          menuaction.SetLanguage(lang, CLNGSECTION);
          contextMenu.Items.Add(menuaction.GetMenuItem());
          #endregion

          AddAddinMenus(contextMenu.Items, QuaneVelEnumMenuTyp.appsmenusettings);

          contextMenu.PlacementTarget = uielement;
          contextMenu.IsOpen = true;
        }
        PWUtil5.PWDebug.TraceOut();
      }
      catch (Exception e) { PWUtil5.PWDebug.ShowException(e); }
    }

    /// <summary>
    /// Flips docked mode; leaving it closes the manager and reselects the node to pick a single UI,
    /// entering it opens the manager over the list, shows it for the selected node and adds the
    /// add-device UI.
    /// </summary>
    private void Action_Windowmanager(clsAction action)
    {
      try
      {
        PWUtil5.PWDebug.TraceIn();

        PWApp.DockedWindowView = !PWApp.DockedWindowView;
        if (!PWApp.DockedWindowView)
        {
          m_MainCntCtrl.CloseWindowManager();
          SetSelectedProjectNodeItem(m_SelectedProjectNodeItem, true);
        }
        else
        {
          clsVMBaseUI uiviewmodel = m_MainCntCtrl.OpenWindowManager(m_WindowList);
          IQuaneVelProjectNode projectnode = null;
          if (m_SelectedProjectNodeItem != null)
          {
            projectnode = m_SelectedProjectNodeItem.ProjectNode;
          }
          ((QuaneVelNetWPF.App)Application.Current).ShowUi(uiviewmodel, projectnode);
          ((QuaneVelNetWPF.App)Application.Current).ShowUi("ADDDEVICE", typeof(ctrlAddDeviceUI), PWApp.PWBO.SelectedProjectNode);
        }
        PWUtil5.PWDebug.TraceOut();
      }
      catch (Exception e) { PWUtil5.PWDebug.ShowException(e); }
    }

    /// <summary>
    /// After the add-in dialog the main ribbon is rebuilt so added or removed add-ins change the
    /// Addins button, then translated again.
    /// </summary>
    private void Action_AddinOptions(clsAction action)
    {
      try
      {
        PWUtil5.PWDebug.TraceIn();
        wpfAddinManager.FactoryShowDialog(Application.Current.MainWindow);

        // initialise main action list - again - to get any new or removed buttons (project buttons in
        // general are doing this job!)
        UpdateMainActionList();
        SetLanguage(((QuaneVelNetWPF.App)Application.Current).MainLanguage);
        PWUtil5.PWDebug.TraceOut();
      }
      catch (Exception e) { PWUtil5.PWDebug.ShowException(e); }
    }

    /// <summary>
    /// Any mode other than light switches to light, so an unknown mode also ends up light.
    /// </summary>
    private void Action_ColorMode(clsAction action)
    {
      try
      {
        PWUtil5.PWDebug.TraceIn();
        // light-mode -> dark-mode
        if (PWApp.ProgramParameterRepresentationMode == enumRepresentation.light)
        {
          PWApp.ProgramParameterRepresentationMode = enumRepresentation.dark;
        }
        // otherwise -> light-mode
        else
        {
          PWApp.ProgramParameterRepresentationMode = enumRepresentation.light;
        }
        PWUtil5.PWDebug.TraceOut();
      }
      catch (Exception e) { PWUtil5.PWDebug.ShowException(e); }
    }

    /// <summary>
    /// After the catalogue dialog an open add-device UI reloads its data so it shows the changed
    /// catalogue.
    /// </summary>
    private void Action_DeviceCatalogueAdmin(clsAction action)
    {
      try
      {
        PWUtil5.PWDebug.TraceIn();
        wpfDeviceCatalogAdmin.FactoryShowDialog(Application.Current.MainWindow);
        if (UIViewmodel is clsVMAddDeviceUI)
        {
          #region init all vendors of the gallery of every vmadddevice (gallery is actual)
          ((clsVMAddDeviceUI)UIViewmodel).InitializeData(true);
          #endregion
        }
        PWUtil5.PWDebug.TraceOut();
      }
      catch (Exception e) { PWUtil5.PWDebug.ShowException(e); }
    }

    private void Action_OpenTemplate(clsAction action)
    {
      try
      {
        PWUtil5.PWDebug.TraceIn();
        // Starts the template open with an empty file name, so the file is not chosen here.
        PWApp.PWBOAction.BeginOpenTemplate(clsGuid.GetGuid(false), "", QuaneVelEnumSaveMode.disableregistry, null, null);
        PWUtil5.PWDebug.TraceOut();
      }
      catch (Exception e) { PWUtil5.PWDebug.ShowException(e); }
    }

    private void Action_Options(clsAction action)
    {
      try
      {
        PWUtil5.PWDebug.TraceIn();
        wpfOptions.FactoryShowDialog(Application.Current.MainWindow);
        PWUtil5.PWDebug.TraceOut();
      }
      catch (Exception e) { PWUtil5.PWDebug.ShowException(e); }
    }

    private void Action_SaveProject(clsAction action)
    {
      try
      {
        PWUtil5.PWDebug.TraceIn();
        // Save uses the current project name, while Save as below passes an empty name, so no
        // target file is given.
        PWApp.PWBOAction.BeginSaveProject(clsGuid.GetGuid(false), PWApp.PWBO.Project.Name, false, null, null);
        PWUtil5.PWDebug.TraceOut();
      }
      catch (Exception e) { PWUtil5.PWDebug.ShowException(e); }
    }

    private void Action_SaveAsProject(clsAction action)
    {
      try
      {
        PWUtil5.PWDebug.TraceIn();
        PWApp.PWBOAction.BeginSaveProject(clsGuid.GetGuid(false), "", false, null, null);
        PWUtil5.PWDebug.TraceOut();
      }
      catch (Exception e) { PWUtil5.PWDebug.ShowException(e); }
    }

    private void Action_SaveAsTemplate(clsAction action)
    {
      try
      {
        PWUtil5.PWDebug.TraceIn();
        PWApp.PWBOAction.BeginSaveTemplate(clsGuid.GetGuid(false), "", null, null);
        PWUtil5.PWDebug.TraceOut();
      }
      catch (Exception e) { PWUtil5.PWDebug.ShowException(e); }
    }

    private void Action_UserAdministration(clsAction action)
    {
      try
      {
        PWUtil5.PWDebug.TraceIn();
        PWApp.PWPO.BeginShowModalWindow(clsGuid.GetGuid(false), PWApp.PWUA, QuaneVelEnumUserinterfaceType.UserAdministration, "", null, null, null);
        PWUtil5.PWDebug.TraceOut();
      }
      catch (Exception e) { PWUtil5.PWDebug.ShowException(e); }
    }
    #endregion Command Action

    #region Command
    /// <summary>
    /// Shows the error log as a full-screen UI under a fixed key.
    /// </summary>
    private void CommandMessages_Action(object parameter)
    {
      try
      {
        PWUtil5.PWDebug.TraceIn();
        ((QuaneVelNetWPF.App)Application.Current).ShowFullscreenUi("####ERRORLOGMESSAGE####", typeof(ctrlErrorLogUI));
        PWUtil5.PWDebug.TraceOut();
      }
      catch (Exception e) { PWUtil5.PWDebug.ShowException(e); }
    }

    // show the project view popup
    private void CommandProjectPopup_Action(object parameter)
    {
      try
      {
        PWUtil5.PWDebug.TraceIn();
        // cast to UIElement
        UIElement uielement = parameter as UIElement;
        if (uielement != null)
        {
          ContextMenu contextMenu = null;

          // In select mode the popup works on the multi-selection; otherwise it is the device menu
          // for the project view without a specific node.
          if (ProjectView.IsSelectModeActive)
          {
            contextMenu = ProjectView.GetMultiSelectMenu();
          }
          else
          {
            contextMenu = clsDeviceMenuHelper.GetDeviceMenu(ProjectView, null);
          }
          contextMenu.PlacementTarget = uielement;
          contextMenu.IsOpen = true;
        }
        PWUtil5.PWDebug.TraceOut();
      }
      catch (Exception e) { PWUtil5.PWDebug.ShowException(e); }
    }


    // initiate from main to close / deselect any child project items (to deselect any child UI-windows)
    private void CommandProjectSelected_Action(object parameter)
    {
      try
      {
        PWUtil5.PWDebug.TraceIn();
        // Clearing the selection with updateui shows the UI for "no node", normally the add-device
        // UI or the window manager.
        SetSelectedProjectNodeItem(null, true, true);
        PWUtil5.PWDebug.TraceOut();
      }
      catch (Exception e) { PWUtil5.PWDebug.ShowException(e); }
    }

    private void CommandToggleAdvancedView_Action()
    {
      try
      {
        PWUtil5.PWDebug.TraceIn();
        // Turning advanced view on also turns reduced view on, and turning it off turns reduced
        // off; e.g. false/false becomes true/true, and toggling again gives false/false.
        ProjectView.AdvancedView = !ProjectView.AdvancedView;
        ProjectView.ReducedView = ProjectView.AdvancedView;
        if (m_MainCntCtrl != null)
        {
          m_MainCntCtrl.UpdateProjectView();
        }
        PWUtil5.PWDebug.TraceOut();
      }
      catch (Exception e) { PWUtil5.PWDebug.ShowException(e); }
    }

    private void CommandToggleReducedView_Action()
    {
      try
      {
        PWUtil5.PWDebug.TraceIn();
        // While advanced view is on, this command only leaves advanced view and keeps the reduced
        // flag as it was; e.g. true/true becomes false/true.
        if (ProjectView.AdvancedView)
        {
          ProjectView.AdvancedView = false;
        }
        else
        {
          ProjectView.ReducedView = !ProjectView.ReducedView;
        }
        if (m_MainCntCtrl != null)
        {
          m_MainCntCtrl.UpdateProjectView();
        }
        PWUtil5.PWDebug.TraceOut();
      }
      catch (Exception e) { PWUtil5.PWDebug.ShowException(e); }
    }

    private void CommandToggleSelectMode_Action()
    {
      try
      {
        PWUtil5.PWDebug.TraceIn();
        // The selection is cleared before the mode flips so no single selection carries into or
        // out of multi-select.
        SetSelectedProjectNodeItem(null, true, true);
        ProjectView.IsSelectModeActive = !ProjectView.IsSelectModeActive;
        PWUtil5.PWDebug.TraceOut();
      }
      catch (Exception e) { PWUtil5.PWDebug.ShowException(e); }
    }

    /// <summary>
    /// Docked mode shows the window manager; otherwise a new window-list UI is shown with no node
    /// filter.
    /// </summary>
    private void CommandWindowList_Action()
    {
      try
      {
        PWUtil5.PWDebug.TraceIn();
        if (PWApp.DockedWindowView)
        {
          ((QuaneVelNetWPF.App)Application.Current).ShowUi(m_MainCntCtrl.WindowManagerViewModel, null);
        }
        else
        {
          ((QuaneVelNetWPF.App)Application.Current).ShowUi(new clsVMWindowListUI());
        }
        PWUtil5.PWDebug.TraceOut();
      }
      catch (Exception e) { PWUtil5.PWDebug.ShowException(e); }
    }
    #endregion Command

    #region Event handling

    /// <summary>
    /// When the current UI is removed from the shared list, the main area and header are cleared
    /// and the selection is reapplied so a replacement UI is picked; UICount is announced for every
    /// change.
    /// </summary>
    private void WindowList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      if (e.Action == NotifyCollectionChangedAction.Remove)
      {
        bool currentuiviewmodelremoved = false;
        lock (m_LockObject)
        {
          #region check if the current ui window is the one to be removed
          // Matching is by hashkey, not by reference.
          foreach (object olditem in e.OldItems)
          {
            if (((clsVMBaseUI)olditem).Hashkey == UIHashkey)
            {
              currentuiviewmodelremoved = true;
              break;
            }
          }
          #endregion
        }

        // if it is the current window - remove it from the current ui
        if (currentuiviewmodelremoved)
        {
          m_MainCntCtrl.ShowUi(null);
          m_ViewModelWindowHeader.SetUIViewModel(null);
          // Clearing here does not dispose the removed UI, because the list removal handles that.
          UIViewmodel = null;
          SetSelectedProjectNodeItem(m_SelectedProjectNodeItem, true);
        }
      }
      OnPropertyChanged("UICount");
    }

    // reaction if the selection project node is changed from outside
    private void PWBO_SetSelectedProjectNodeEvent(object sender, PWID.EventArgs.QuaneVelEventActionProjectNodeArgs e)
    {
      // Business-layer events can arrive on other threads, so the handler re-posts itself to the
      // GUI thread before touching view models.
      if (PWApp.PWPO.GUIThreadInvoker.InvokeRequired == true)
      {
        PWApp.PWPO.GUIThreadInvoker.BeginInvoke((Action<Object, PWID.EventArgs.QuaneVelEventActionProjectNodeArgs>)PWBO_SetSelectedProjectNodeEvent, sender, e);
      }
      else
      {
        clsVMNodeItem item = null;
        if (e.ProjectNode != null)
        {
          item = m_ViewModelProjectView.GetItemByProjectnodeId(e.ProjectNode.Id);
        }
        if (item != m_SelectedProjectNodeItem)
        {
          // updatepwselection is false so the node is not pushed back to the business layer that
          // just raised this event.
          SetSelectedProjectNodeItem(item, true, false, false);
        }
      }
    }

    // notification if project name has changed
    private void Project_NameChangeEvent(object sender, PWID.EventArgs.QuaneVelEventBaseArgs e)
    {
      try
      {
        PWUtil5.PWDebug.TraceIn();

        string projectname = PWApp.PWBO.Project.Name;

        if (!string.IsNullOrEmpty(projectname))
        {
          string extension = PWUtil5.clsFile
            .GetExtension(projectname)
            .ToUpper(CultureInfo.InvariantCulture);

          #region for backwards compatibility to transmit-software
          // Project names with these extensions are treated as unnamed, so the label shows the
          // default project text.
          if (extension == "TP6" || extension == "TP5")
          {
            projectname = "";
          }
          #endregion
        }

        m_ProjectName = projectname;

        UpdateProjectLabel();
        PWUtil5.PWDebug.TraceOut();
      }
      catch (Exception ex) { PWUtil5.PWDebug.ShowException(ex); }
    }

    // notification diagniosis active status changed
    private void Diagnosis_ActiveEvent(object sender, PWID.EventArgs.QuaneVelEventBaseArgs e)
    {
      // May run on the event's thread, since no GUI marshalling is done here.
      UpdateDiagnosisButton();
    }

    // notification if error was added - show message error window if parameter is set
    // (do a special call to GUI if not in gui thread)
    private void ErrorHandler_AddEvent(object sender, PWID.EventArgs.QuaneVelEventActionErrorDescriptorArgs e)
    {
      // Runs on the GUI thread so the error dialog and notifications happen there.
      if (PWApp.PWPO.GUIThreadInvoker.InvokeRequired == true)
      {
        PWApp.PWPO.GUIThreadInvoker.BeginInvoke((Action<object, PWID.EventArgs.QuaneVelEventActionErrorDescriptorArgs>)ErrorHandler_AddEvent, sender, e);
      }
      else
      {
        // The error detail dialog opens only when the program parameter is set; the badge
        // properties are refreshed either way.
        if ((bool)PWApp.ProgramParameterShowDTMErrorMessages.Value)
        {
          PWUtil.WPF.Windows.wndLogDetails.FactoryShowDialog(((QuaneVelNetWPF.App)Application.Current).PWApp.PWPO, Application.Current.MainWindow, new PWUtil.WPF.Classes.ViewModel.clsLogListItem(e.Error));
        }
        OnPropertyChanged("ErrorsAvailable");
        OnPropertyChanged("ErrorCountStr");
      }
    }

    // just reaction to clear this handler from window
    private void ErrorHandler_ClearEvent(object sender, PWID.EventArgs.QuaneVelEventActionBaseArgs e)
    {
      // Clearing the error collection only needs the badge properties re-read.
      OnPropertyChanged("ErrorsAvailable");
      OnPropertyChanged("ErrorCountStr");
    }

    #endregion Event handling
  }
}
