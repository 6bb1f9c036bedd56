/*
 * Serves as the WPF application object and as the frame connector that the application core
 * (PWApp) calls back into for windows, dialogs and progress. OnStartup shows a splash window, sets
 * culture, font and colours, then calls PWApp.Initialize, which calls back into DoWpfStartup to
 * read the command line, build the main window and choose its central content. Views are opened
 * through ShowUi and ShowQuaneVelUi, which reuse an open view with the same hashkey from
 * m_WindowList or m_CurrentUI before creating one; CloseUI removes and disposes them. Calls from
 * worker threads are re-run on the dispatcher thread, and the recent and template file lists are
 * saved in OnExit.
 */
using DevExpress.Xpf.Core;
using QuaneVel.Classes.ViewModel;
using QuaneVel.Controls;
using QuaneVel.Interfaces;
using QuaneVel.Windows;
using PWUtil.Language;
using PWUtil.Language.Classes;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using QuaneVel.Classes.Data;
using QuaneVel.Classes.Actions;
using QuaneVel.Classes.Helper;
using PWUtil5;
using PWID.Interfaces;
using PWID.EventArgs;
using System.Linq;
using PWUtil;
using PWID.Enumerations;
using QuaneVel;
using PWUtil.WPF;
using PWUtil.WPF.Classes.General;
namespace QuaneVelNetWPF
{
    public partial class App : Application, IQuaneVelFrameConnector
    {
        /// <summary>
        /// Guards m_WindowList and m_CurrentUI. It is exposed through LockObject so other code can
        /// take the same lock around the window list.
        /// </summary>
        private readonly object m_LockObject = new object();
        /// <summary>
        /// Cache of localized texts keyed by enum value. GetString fills it on first use,
        /// ProgramParameterLanguage_Changed clears it, and both lock on the dictionary itself.
        /// </summary>
        private readonly Dictionary<enumItemText, string> m_ItemTextList = new Dictionary<enumItemText, string>();
        /// <summary>
        /// Views tracked for reuse and for the window list. It is observable so bound controls see
        /// adds and removes; ShowUi adds to it and CloseUI removes from it.
        /// </summary>
        private readonly ObservableCollection<clsVMBaseUI> m_WindowList = new ObservableCollection<clsVMBaseUI>();
        /// <summary>
        /// Separate lock for the catalogue cache, so a catalogue rebuild does not contend with
        /// window-list work under m_LockObject.
        /// </summary>
        private readonly object m_LockCatalogueListObject = new object();
        /// <summary>
        /// Upper bound on the recent file list. It is passed as the read limit when loading and
        /// enforced by AddRecentFile after each insert.
        /// </summary>
        private const int CMAXFILECOUNT = 10;
        /// <summary>
        /// Storage keys handed to clsFileDescription.FactoryReadFileList and FactorySaveFileList
        /// for the recent and template lists.
        /// </summary>
        private const string CPREVFILES = "WPFPREVIOUSFILES";
        private const string CPREVTEMPLATEFILES = "WPFPREVIOUSTEMPLATEFILES";
        /// <summary>
        /// Stays null until DoWpfStartup reads it. OnExit saves it only when it is not null.
        /// </summary>
        private List<clsFileDescription> m_RecentFileList;
        /// <summary>
        /// Built on first read of TemplateFileList. OnExit saves it only if something touched it.
        /// </summary>
        private List<clsFileDescription> m_TemplateFileList;
        /// <summary>
        /// Created in DoWpfStartup. VMMainWnd, MainWindowState and SetMainCnt all dereference it,
        /// so they are usable only after that point.
        /// </summary>
        private wpfMain m_MainWnd;
        /// <summary>
        /// View model of the central content control, set by SetMainCnt and null when there is
        /// none. Showing, closing and progress calls reach it only when it implements IChildWindow.
        /// </summary>
        private clsVMMainCnt m_VMMainCnt;
        /// <summary>
        /// The most recently shown view. Lookups by hashkey also match it, which covers views that
        /// were shown without being added to m_WindowList.
        /// </summary>
        private clsVMBaseUI m_CurrentUI;
        /// <summary>
        /// Splash window that owns message boxes while no main window exists. It is closed at the
        /// end of OnStartup.
        /// </summary>
        private wpfStartup m_StartUpWnd;
        /// <summary>
        /// Exists only when the command line has a PROT entry. OnExit disposes it.
        /// </summary>
        private clsFileLogging m_FileLog;
        /// <summary>
        /// Catalogue wrapper cache. Null means the next read of CatalogueList rebuilds it.
        /// </summary>
        private List<clsVMCatalogueNodeItem> m_CatalogueList;

        /// <summary>
        /// True when Application.Current is not this App type, which is the case when the XAML
        /// designer hosts the controls.
        /// </summary>
        public static bool InDesignMode => !(Current is App);
        /// <summary>
        /// True when the caller is not on the dispatcher thread, meaning the call has to be
        /// marshalled before it touches UI objects.
        /// </summary>
        private bool GUIThreadInvokeRequired => Current.Dispatcher.Thread != Thread.CurrentThread;
        public object LockObject => m_LockObject;
        public Language MainLanguage { get; private set; }
        public bool CloseUIsAndReturnToHomeScreen { get; set; }

        /// <summary>
        /// Passes through to the main content when it implements IChildWindow. Without such content
        /// the getter returns false and the setter does nothing.
        /// </summary>
        public bool MainWindowProgressEnabled
        {
            get
            {
                var result = false;
                if (m_VMMainCnt is IChildWindow childWindow)
                {
                    result = childWindow.ProgressEnabled;
                }

                return result;
            }
            set
            {
                if (m_VMMainCnt is IChildWindow childWindow)
                {
                    childWindow.ProgressEnabled = value;
                }
            }
        }

        /// <summary>
        /// Wraps every catalogue entry in a clsVMCatalogueNodeItem the first time it is read after
        /// a reset. Callers get a copy of the list, made inside the lock, so they can enumerate or
        /// change it without holding the lock and without altering the cache.
        /// </summary>
        public List<clsVMCatalogueNodeItem> CatalogueList
        {
            get
            {
                List<clsVMCatalogueNodeItem> result = null;
                lock (m_LockCatalogueListObject)
                {
                    if (m_CatalogueList == null)
                    {
                        m_CatalogueList = new List<clsVMCatalogueNodeItem>();
                        foreach (var found in ((App) Current).PWApp.PWBO.Catalogue.Collection)
                        {
                            m_CatalogueList.Add(new clsVMCatalogueNodeItem(found));
                        }
                    }

                    result = new List<clsVMCatalogueNodeItem>(m_CatalogueList);
                }

                return result;
            }
        }
        public clsQuaneVelApplication PWApp { get; private set; }
        public IList<clsFileDescription> RecentFileList => m_RecentFileList;

        /// <summary>
        /// Lists the .TP6 and .TP5 files in the template directory, built once. When both
        /// extensions exist for the same base name, only the TP6 file is kept, compared in upper
        /// case; for example, A.TP6 and a.tp5 yield only A.TP6. Each file that matches a previously
        /// stored entry reuses that entry, so its last-used date survives, and any other file gets
        /// a new description with no date.
        /// </summary>
        public List<clsFileDescription> TemplateFileList
        {
            get
            {
                if (m_TemplateFileList == null)
                {
                    m_TemplateFileList = new List<clsFileDescription>();
                    // Reads the stored history of used templates. It is used only to carry dates
                    // over, so stored entries whose files are no longer in the directory drop out
                    // of the list.
                    List<clsFileDescription> previouslyUsedTemplates =
                        clsFileDescription.FactoryReadFileList(this.PWApp, CPREVTEMPLATEFILES, 0, true);
                    List<string> templatesFound = new List<string>();
                    List<string> allTemplates = new List<string>();
                    // A missing template directory leaves the list empty, but it is still cached
                    // as built.
                    if (Directory.Exists(this.PWApp.PWPO.SystemInformation.TemplatePath))
                    {
                        string[] tp6 = Directory.GetFiles(this.PWApp.PWPO.SystemInformation.TemplatePath, "*.TP6");
                        if (tp6 != null)
                        {
                            foreach (string found in tp6)
                            {
                                // TP6 base names are collected first so the TP5 pass below can
                                // skip the names they already cover.
                                templatesFound.Add(Path.GetFileNameWithoutExtension(found).ToUpper());
                                allTemplates.Add(found);
                            }
                        }

                        string[] tp5 = Directory.GetFiles(this.PWApp.PWPO.SystemInformation.TemplatePath, "*.TP5");
                        if (tp5 != null)
                        {
                            foreach (string found in tp5)
                            {
                                string key = Path.GetFileNameWithoutExtension(found).ToUpper();
                                if (!templatesFound.Contains(key))
                                {
                                    allTemplates.Add(found);
                                }
                            }
                        }
                    }

                    // Sorts the full paths. Since every path comes from the same directory, this
                    // orders the list by file name including extension.
                    allTemplates.Sort();
                    foreach (string found in allTemplates)
                    {
                        clsFileDescription fileTemplate = null;
                        foreach (clsFileDescription usedTemplate in previouslyUsedTemplates)
                        {
                            // File names are compared case-insensitively, matching how Windows
                            // treats paths.
                            if (string.Compare(usedTemplate.Filename, found, true) == 0)
                            {
                                fileTemplate = usedTemplate;
                                break;
                            }
                        }

                        if (fileTemplate == null)
                        {
                            fileTemplate = new clsFileDescription(found, null);
                        }

                        m_TemplateFileList.Add(fileTemplate);
                    }
                }

                return m_TemplateFileList;
            }
        }

        public ObservableCollection<clsVMBaseUI> WindowList => m_WindowList;
        public clsVMWndMain VMMainWnd => m_MainWnd.ViewModel;

        /// <summary>
        /// Turns a timestamp into relative text such as "seconds ago", "yesterday" or "months ago",
        /// and returns an empty string when the date is null. The band is chosen from the absolute
        /// number of seconds, and the number shown comes from the span's own components.
        /// </summary>
        public string GetTimeSpanStr(DateTime? date)
        {
            var result = "";
            if (date.HasValue)
            {
                var span = new TimeSpan(DateTime.Now.Ticks - date.Value.Ticks);
                // The absolute value means a future timestamp falls into the same band as an
                // equally distant past one.
                var totalsec = Math.Abs(span.TotalSeconds);
                // Bands are checked in ascending order and the first match wins. Under a minute,
                // the span's seconds count is shown, with a separate text when it is exactly one.
                if (totalsec < 60)
                {
                    result = span.Seconds == 1
                        ? GetString(enumItemText.TimeOneSecondAgo)
                        : GetString(enumItemText.TimeSecondsAgo, span.Seconds.ToString());
                }
                else if (totalsec < 60 * 2)
                {
                    result = GetString(enumItemText.TimeOneMinuteAgo);
                }
                else if (totalsec < 60 * 45)
                {
                    // Covers 2 to 45 minutes. For example, 1,500 seconds gives span.Minutes 25 and
                    // the text for 25 minutes.
                    result = GetString(enumItemText.TimeMinutesAgo, span.Minutes.ToString());
                }
                else if (totalsec < 60 * 60 * 1.5)
                {
                    // Anything from 45 minutes up to 90 minutes (5,400 seconds) reads as one hour.
                    result = GetString(enumItemText.TimeOneHourAgo);
                }
                else if (totalsec < 24 * 60 * 60)
                {
                    if (span.Hours == 1)
                    { 
                        result = GetString(enumItemText.TimeHoursAgo, (span.Hours + 1).ToString());
                    }
                    else
                    {
                        // From 90 minutes up to 24 hours the span's whole hours are shown. For
                        // example, 12,000 seconds is 3 h 20 min and is shown as 3 hours.
                        result = GetString(enumItemText.TimeHoursAgo, span.Hours.ToString());
                    }
                  
                }
                else if (totalsec < 2 * 24 * 60 * 60)
                {
                    // Any span from 24 hours up to 48 hours reads as yesterday.
                    result = GetString(enumItemText.TimeYesterday);
                }
                else if (totalsec < 30 * 24 * 60 * 60)
                {
                    // Covers 2 to 30 days, using span.Days. For example, 10 days and 5 hours is
                    // shown as 10 days.
                    result = GetString(enumItemText.TimeDaysAgo, span.Days.ToString());
                }
                else if (totalsec < 12 * 30 * 24 * 60 * 60)
                {
                    // Whole 30-day months, rounded down, up to a 360-day limit. For example, 40
                    // days gives 1, which uses the one-month text, and 75 days gives 2.
                    int months = Convert.ToInt32(Math.Floor(span.Days / 30.0));
                    if (months <= 1)
                    {
                        result = GetString(enumItemText.TimeOneMonthAgo);
                    }
                    else
                    {
                        result = GetString(enumItemText.TimeMonthsAgo, months.ToString());
                    }
                }
                else
                {
                    // Whole 365-day years, rounded down. Spans from 360 to 729 days give 0 or 1,
                    // so they all read as one year; 800 days gives 2.
                    int years = Convert.ToInt32(Math.Floor(span.Days / 365.0));
                    if (years <= 1)
                    {
                        result = GetString(enumItemText.TimeOneYearAgo);
                    }
                    else
                    {
                        result = GetString(enumItemText.TimeYearsAgo, years.ToString());
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the localized text for an enum value, reading it from MainLanguage only on the
        /// first request and serving it from m_ItemTextList afterwards. The enum name is the key in
        /// the "Text" section, and the enum's description is passed as the third argument. The
        /// cache stores the unfilled text; placeholders are filled outside the lock on a local
        /// copy, so different fill values never change the cached text.
        /// </summary>
        public string GetString(enumItemText itemtext, params string[] fillitems)
        {
            var result = "";
            lock (m_ItemTextList)
            {
                if (m_ItemTextList.ContainsKey(itemtext))
                {
                    result = m_ItemTextList[itemtext];
                }
                else
                {
                    result = MainLanguage.GetString("Text", itemtext.ToString(), itemtext.GetDescription());
                    m_ItemTextList.Add(itemtext, result);
                }
            }

            // With params, a call without fill items passes an empty array, so FillString still
            // runs. Only an explicit null skips it.
            if (fillitems != null)
            {
                result = Language.FillString(result, fillitems);
            }

            return result;
        }

        /// <summary>
        /// Queues the delegate on the dispatcher and returns without waiting for it to run.
        /// </summary>
        internal void GuiThreadBeginInvoke(Delegate dlgt, params object[] args)
        {
            Current.Dispatcher.BeginInvoke(dlgt, args);
        }

        /// <summary>
        /// Runs the delegate on the dispatcher thread, blocks the caller until it finishes, and
        /// returns the delegate's return value.
        /// </summary>
        private object GUIThreadInvoke(Delegate dlgt, params object[] args)
        {
            return Current.Dispatcher.Invoke(dlgt, args);
        }

        /// <summary>
        /// Installs a new central content control. The main window view model receives it first,
        /// then its view model is cached for routing view calls. Passing null clears the cache, so
        /// later ShowUi and CloseUI calls no longer reach any content.
        /// </summary>
        public void SetMainCnt(ctrlMainCnt maincnt)
        {
            m_MainWnd.ViewModel.SetMainCnt(maincnt);
            if (maincnt != null)
            {
                m_VMMainCnt = maincnt.ViewModel;
                if (m_VMMainCnt is clsVMMainCntQuaneVel mainCntQuaneVel)
                {
                    // Content of type clsVMMainCntQuaneVel is asked to show its main content as
                    // soon as it is installed.
                    mainCntQuaneVel.ShowMainContent();
                }
            }
            else
            {
                m_VMMainCnt = null;
            }
        }

        /// <summary>
        /// Puts a file at the top of the recent list with the current time. Any entry with the same
        /// name, compared case-insensitively, is dropped first so a file appears only once. The new
        /// description is built from PWApp.PWBO.Project.Name, which is the same value
        /// Project_NameChangeEvent passes in. For a template file, its last-used date is updated or
        /// it is added to the template list.
        /// </summary>
        public void AddRecentFile(string filename)
        {
            //remove double entry from list
            foreach (var fd in m_RecentFileList)
            {
                // The loop breaks right after Remove, so the list is never enumerated again after
                // it has been changed.
                if (string.Compare(fd.Filename, filename, true) == 0)
                {
                    m_RecentFileList.Remove(fd);
                    break;
                }
            }

            var fileDesc = new clsFileDescription(PWApp.PWBO.Project.Name, DateTime.Now);
            m_RecentFileList.Insert(0, fileDesc);
            // With 10 entries already present, the insert makes 11, and the oldest one at index 10
            // is removed.
            if (m_RecentFileList.Count > CMAXFILECOUNT)
            {
                m_RecentFileList.RemoveAt(CMAXFILECOUNT);
            }

            // Only .TP6 and .TP5 files count as templates. The extension is upper-cased with the
            // invariant culture so the comparison does not depend on the user's culture.
            var ext = clsFile.GetExtension(filename).ToUpper(CultureInfo.InvariantCulture);
            if (ext == "TP6" || ext == "TP5")
            {
                var templateexists = false;
                // Reading TemplateFileList builds the template list if it does not exist yet. A
                // template that is already listed only gets the new last-used time.
                foreach (var fd in TemplateFileList)
                {
                    if (string.Compare(filename, fd.Filename, true) == 0)
                    {
                        fd.LastUsed = fileDesc.LastUsed;
                        templateexists = true;
                        break;
                    }
                }

                if (!templateexists)
                {
                    // An unlisted template is added only when it lies directly in the template
                    // directory. Both directories are made absolute and given a trailing
                    // backslash, so "C:\T" and "C:\T\" compare equal, ignoring case.
                    var tempTemplateDir = Path.GetFullPath(PWApp.PWPO.SystemInformation.TemplatePath);
                    var tempFilePath = Path.GetFullPath(Path.GetDirectoryName(filename));

                    if (!tempTemplateDir.EndsWith("\\"))
                    {
                        tempTemplateDir += "\\";
                    }

                    if (!tempFilePath.EndsWith("\\"))
                    {
                        tempFilePath += "\\";
                    }

                    if (string.Compare(tempTemplateDir, tempFilePath, true) == 0)
                    {
                        // The list is rebuilt in key order through a SortedList. Its Add throws on
                        // a duplicate key, but the loop above has already shown that the new file
                        // name is not in the list.
                        var templateList = new SortedList<string, clsFileDescription>();
                        foreach (var tmpFileDesc in m_TemplateFileList)
                        {
                            templateList.Add(tmpFileDesc.Filename, tmpFileDesc);
                        }

                        templateList.Add(filename, fileDesc);
                        m_TemplateFileList.Clear();
                        foreach (var kvp in templateList)
                        {
                            m_TemplateFileList.Add(kvp.Value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Closes the view with the given hashkey. Under the lock it removes the first matching
        /// view from m_WindowList and clears m_CurrentUI if that matches. Outside the lock it tells
        /// the main content to close the view, and only then disposes the view model, so the
        /// content is done with it before disposal. A view matched only through m_CurrentUI is
        /// forgotten but not disposed here, and an unknown hashkey is still passed to the content.
        /// </summary>
        public void CloseUI(string hashkey)
        {
            clsVMBaseUI foundVMUI = null;
            lock (m_LockObject)
            {
                foreach (var vmUI in m_WindowList)
                {
                    if (vmUI.Hashkey == hashkey)
                    {
                        foundVMUI = vmUI;
                        // Removing inside foreach is followed at once by break, so the enumerator
                        // is never advanced after the change.
                        m_WindowList.Remove(vmUI);
                        break;
                    }
                }

                if (m_CurrentUI != null && m_CurrentUI.Hashkey == hashkey)
                {
                    m_CurrentUI = null;
                }
            }

            if (m_VMMainCnt is IChildWindow mainCnt)
            {
                mainCnt.CloseUi(hashkey);
            }

            if (foundVMUI != null)
            {
                foundVMUI.Dispose();
            }
        }

        /// <summary>
        /// Closes by the view model's hashkey, so it goes through the same path as the string
        /// overload.
        /// </summary>
        public void CloseUI(clsVMBaseUI viewmodel)
        {
            CloseUI(viewmodel.Hashkey);
        }

        /// <summary>
        /// Returns matching views newest first, because it walks m_WindowList backwards. With a
        /// null node, every view that is not a clsVMQuaneVelUI is kept, as well as each
        /// clsVMQuaneVelUI whose Source is null or whose ObjectTyp is not F. With a node, master
        /// views are kept when includemasterui is true, as well as each clsVMQuaneVelUI whose
        /// Source is that same node object.
        /// </summary>
        public ObservableCollection<clsVMBaseUI> GetFilteredWindowList(IQuaneVelProjectNode projnod, bool includemasterui = true)
        {
            var result = new ObservableCollection<clsVMBaseUI>();
            for (int i = m_WindowList.Count - 1; i >= 0; i--)
            {
                bool add = false;
                var item = m_WindowList[i];
                if (projnod == null)
                {
                    if (item is clsVMQuaneVelUI ui)
                    {
                        add = ui.Source == null || ui.Source.ObjectTyp != PWID.Enumerations.QuaneVelEnumObjectTyp.F;
                    }
                    else
                    {
                        add = true;
                    }
                }
                else
                {
                    if (item.IsMasterProjectNodeUI)
                    {
                        add = includemasterui;
                    }

                    if (!add)
                    {
                        if (item is clsVMQuaneVelUI ui)
                        {
                            add = ui.Source == projnod;
                        }
                    }
                }

                if (add)
                {
                    result.Add(item);
                }
            }

            return result;
        }

        /// <summary>
        /// Looks up the localized text with its fill items, then shows it through the string
        /// overload.
        /// </summary>
        public void MessageBox(enumItemText msgid, params string[] textitems)
        {
            MessageBox(GetString(msgid, textitems));
        }

        /// <summary>
        /// From a worker thread, the method calls itself again on the dispatcher and waits for the
        /// dialog to close. The box is owned by MainWindow.
        /// </summary>
        public void MessageBox(string text)
        {
            if (GUIThreadInvokeRequired)
            {
                GUIThreadInvoke(new Action<string>(MessageBox), text);
                return;
            }

            wpfMessageBox.FactoryShowMessageBox(MainWindow, text);
        }

        public enumMsgBoxResult MessageBox(enumItemText msgid, enumMsgBoxButtons buttons, params string[] textitems)
        {
            return MessageBox(GetString(msgid, textitems), buttons);
        }

        /// <summary>
        /// Worker-thread calls wait for the dispatcher and return the dialog's answer.
        /// </summary>
        public enumMsgBoxResult MessageBox(string text, enumMsgBoxButtons buttons)
        {
            var result = enumMsgBoxResult.Cancel;
            if (GUIThreadInvokeRequired)
            {
                result = (enumMsgBoxResult)GUIThreadInvoke(new Func<string, enumMsgBoxButtons, enumMsgBoxResult>(MessageBox), text, buttons);
                return result;
            }

            // While only the splash window exists, the box is owned by the splash window. Shutdown
            // is set to explicit for the duration, so closing windows then does not end the
            // application, and the finally block restores OnLastWindowClose even if the dialog
            // throws.
            if (MainWindow == null && m_StartUpWnd != null)
            {
                ShutdownMode = ShutdownMode.OnExplicitShutdown;
                try
                {
                    result = wpfMessageBox.FactoryShowMessageBox(m_StartUpWnd, text, buttons);
                }
                catch (Exception ex)
                {
                    throw;
                }
                finally
                {
                    ShutdownMode = ShutdownMode.OnLastWindowClose;
                }

                return result;
            }

            result = wpfMessageBox.FactoryShowMessageBox(MainWindow, text, buttons);
            return result;
        }

        /// <summary>
        /// Switches the shared colours between light and dark by rewriting entries of the merged
        /// dictionary whose source ends with QuaneVelDictionary.xaml, using the last such
        /// dictionary if several match. Each listed name is copied from its "Light_" or "Dark_"
        /// variant, so adding a themed colour means adding both variants to the dictionary and a
        /// call here.
        /// </summary>
        private void SetRepresentationMode()
        {
            ResourceDictionary dict = null;
            foreach (ResourceDictionary searchdict in Current.Resources.MergedDictionaries)
            {
                if (searchdict.Source.OriginalString.EndsWith(@"Dictionary\QuaneVelDictionary.xaml"))
                {
                    dict = searchdict;
                }
            }

            if (dict != null)
            {
                var representation = PWApp.ProgramParameterRepresentationMode == PWUtil5.enumRepresentation.Light ? "Light" : "Dark";
                SetResource(dict, representation, "PWHighlightWarning");
                SetResource(dict, representation, "PWHighlightSuccess");
                SetResource(dict, representation, "PWWindowBackground");
                SetResource(dict, representation, "PWText");
                SetResource(dict, representation, "PWTreeLevel1");
                SetResource(dict, representation, "PWTreeLevel2");
                SetResource(dict, representation, "PWTreeLevel3");
                SetResource(dict, representation, "PWTreeLevel4");
                SetResource(dict, representation, "PWTextHighlight");
                SetResource(dict, representation, "PWProjectBackground");
                SetResource(dict, representation, "PWBackground");
                SetResource(dict, representation, "PWMultiWindowInfoBackground");
                SetResource(dict, representation, "PWMainBackground");
                SetResource(dict, representation, "PWDTMBackground");
                SetResource(dict, representation, "PWOffline");
                SetResource(dict, representation, "PWLogoItem1");
                SetResource(dict, representation, "PWLogoItem2");
                SetResource(dict, representation, "PWMenuItemSeparator");
                SetResource(dict, representation, "PWWindowListCircle");
                SetResource(dict, representation, "PWErrorListCircle");
                SetResource(dict, representation, "PWMessageBoxButtonBack");
                SetResource(dict, representation, "PWMessageBoxButtonText");
                SetResource(dict, representation, "PWTextBoxBack");
                SetResource(dict, representation, "PWTextBoxText");
                SetResource(dict, representation, "PWRowForegroundHighlight");
                SetResource(dict, representation, "PWRowBackgroundHighlight");
                SetResource(dict, representation, "PWProgressBar");
            }
        }

        /// <summary>
        /// Copies the chosen variant into the unprefixed keys. For example, "Dark_PWTextColor"
        /// becomes "PWTextColor", and if "PWTextBrush" is a SolidColorBrush it is replaced by a new
        /// brush of that colour with the old opacity. Assigning a new entry, rather than changing
        /// the old brush, makes DynamicResource references pick up the change.
        /// </summary>
        private void SetResource(ResourceDictionary dict, string representation, string name)
        {
            dict[name + "Color"] = dict[representation + "_" + name + "Color"];
            if (dict[name + "Brush"] is SolidColorBrush)
            {
                var prvBrush = dict[name + "Brush"] as SolidColorBrush;
                SolidColorBrush brush = new SolidColorBrush((Color)dict[name + "Color"]);
                brush.Opacity = prvBrush.Opacity;
                dict[name + "Brush"] = brush;
            }
        }

        /// <summary>
        /// Creates the control with its parameterless constructor and wraps it in a fullscreen
        /// container around the current main content, which becomes the new main content.
        /// </summary>
        public void ShowFullscreenUi(string hashkey, Type uitype)
        {
            var ctrl = (UserControl)Activator.CreateInstance(uitype);
            SetMainCnt(ctrlMainCntFullscreenContainer.FactoryCreateControl(VMMainWnd.MainContent, ctrl, true, false, true));
        }

        /// <summary>
        /// Reuses an open view or the current view with the given hashkey. Otherwise it creates an
        /// instance of uitype, which must derive from ctrlBaseUIWpf or the cast throws. Either way
        /// the view is then shown and returned.
        /// </summary>
        public clsVMBaseUI ShowUi(string hashkey, Type uitype, IQuaneVelProjectNode projectnode)
        {
            clsVMBaseUI uiresult = null;
            lock (m_LockObject)
            {
                foreach (var ui in m_WindowList)
                {
                    if (ui.Hashkey == hashkey)
                    {
                        uiresult = ui;
                        break;
                    }
                }

                if (uiresult == null && m_CurrentUI != null && m_CurrentUI.Hashkey == hashkey)
                {
                    uiresult = m_CurrentUI;
                }
            }

            if (uiresult == null)
            {
                //ctrlBaseUIWpf creates a view model
                ctrlBaseUIWpf ctrl = (ctrlBaseUIWpf) Activator.CreateInstance(uitype);
                uiresult = ctrl.ViewModel;
            }

            ShowUi(uiresult, projectnode);
            return uiresult;
        }

        /// <summary>
        /// This methode displayes the specified UI view model. The UI will be displayed inside the central control of the main window
        /// </summary>
        public void ShowUi(clsVMBaseUI uiviewmodel, IQuaneVelProjectNode projectnode = null)
        {
            // The view is added to m_WindowList when it asks to be, or when it is the add-device
            // view in docked window mode, and it is never added twice. It always becomes the
            // current view. It is shown only if the main content implements IChildWindow;
            // otherwise it is only tracked.
            var child = m_VMMainCnt as IChildWindow;
            lock (m_LockObject)
            {
                if (uiviewmodel.AddToWindowList ||
                    (PWApp.DockedWindowView && uiviewmodel is clsVMAddDeviceUI))
                {
                    if (!m_WindowList.Contains(uiviewmodel))
                    {
                        m_WindowList.Add(uiviewmodel);
                    }
                }

                m_CurrentUI = uiviewmodel;
            }

            if (child != null)
            {
                child.ShowUi(uiviewmodel, projectnode);
            }
        }

        /// <summary>
        /// Changes which view counts as current without adding it to the list or showing it.
        /// </summary>
        public void SetCurrentUi(clsVMBaseUI uiviewmodel)
        {
            lock (m_LockObject)
            {
                m_CurrentUI = uiviewmodel;
            }
        }

        /// <summary>
        /// Shows a core user interface for a descriptor and returns its window. The display type
        /// comes from the control information and defaults to Normal. Embedded fullscreen types
        /// replace the main content and are not tracked. Other types reuse a matching open view or
        /// load a new ctrlQuaneVelUI, and then show it through ShowUi.
        /// </summary>
        private IQuaneVelWindow ShowQuaneVelUi(IQuaneVelDescriptor src,
            QuaneVelEnumUserinterfaceType uitype,
            string uitypeinfo,
            IQuaneVelControl pwctrl)
        {
            IQuaneVelWindow result = null;
            var windowtyp = QuaneVelEnumWindowDisplayTyp.Normal;
            var info = clsQuaneVelHelpers.GetControlInformation(src, uitype, uitypeinfo);
            if (info != null)
            {
                windowtyp = info.WindowDisplayType;
            }

            if ((windowtyp == QuaneVelEnumWindowDisplayTyp.EmbeddedFullscreen) ||
                (windowtyp == QuaneVelEnumWindowDisplayTyp.EmbeddedFullscreenHideOtherPanels))
            {
                //Replace MainCnt of MainWindow and put new WPF user control inside
                Exception ex = null;
                var wnd = clsQuaneVelHelpers.GetWindowControl(src, uitype, uitypeinfo, pwctrl, out ex);
                if (ex == null)
                {
                    if (wnd is UserControl)
                    {
                        // The last argument is true only for EmbeddedFullscreenHideOtherPanels,
                        // which is the only difference between the two fullscreen types here.
                        SetMainCnt(ctrlMainCntFullscreenContainer.FactoryCreateControl(VMMainWnd.MainContent, (UserControl)wnd, true, false, windowtyp == QuaneVelEnumWindowDisplayTyp.EmbeddedFullscreenHideOtherPanels));
                        result = (IQuaneVelWindow) wnd;
                    }
                    else
                    {
                        throw new Exception (
                            "Only wpf UserContol supported for " +
                            "QuaneVelEnumWindowDisplayTyp.ID_EMBEDDED_FULLSCREEN");
                    }
                }
                else
                {
                    // An error from creating the window control is passed on to the caller
                    // unchanged.
                    throw ex;
                }
            }
            else
            {
                clsVMBaseUI vmResult = null;
                var hashkey = ctrlQuaneVelUI.GetHashkey(src, uitype, uitypeinfo);
                lock (m_LockObject)
                {
                    // The three lookups run only when the list has entries. With an empty list,
                    // m_CurrentUI is not consulted and a new view is always loaded.
                    if (m_WindowList.Count > 0)
                    {
                        foreach (var ui in m_WindowList)
                        {
                            if (ui.Hashkey == hashkey)
                            {
                                vmResult = ui;
                                break;
                            }
                        }

                        if ((vmResult == null) && (m_CurrentUI != null) && (m_CurrentUI.Hashkey == hashkey))
                        {
                            vmResult = m_CurrentUI;
                        }

                        // The last lookup matches an open view of the same source whose
                        // configuration is equivalent. FDT_VALUE is first resolved to the type and
                        // info the node declares, and a PROJECTNAVIGATOR info loses its
                        // "FUNCTIONID=" prefix, so "FUNCTIONID=42" and "42" both compare as "42".
                        // The same normalisation is applied to each candidate's PWCtrl, and both
                        // type and info must match.
                        if ((vmResult == null) && (src != null) && (src is IQuaneVelProjectNode node) &&
                            (src is IQuaneVelControlInformation))
                        {
                            var uitype2 = uitype;
                            var uitypeinfo2 = uitypeinfo;
                            if (uitype2 == QuaneVelEnumUserinterfaceType.FDT_VALUE)
                            {
                                var nodeInfo = clsQuaneVelHelpers.GetControlInformation(src, uitype2, uitypeinfo2);
                                if (nodeInfo != null)
                                {
                                    if (nodeInfo.UiTyp.HasValue)
                                    {
                                        uitype2 = nodeInfo.UiTyp.Value;
                                        uitypeinfo2 = nodeInfo.UiTypInfo;
                                    }
                                }
                            }

                            if ((uitype2 == QuaneVelEnumUserinterfaceType.PROJECTNAVIGATOR) &&
                                uitypeinfo2.StartsWith("FUNCTIONID="))
                            {
                                uitypeinfo2 = uitypeinfo2.Substring("FUNCTIONID=".Length);
                            }

                            foreach (var ui in m_WindowList)
                            {
                                if ((ui is clsVMQuaneVelUI pwUi) && (src == pwUi.Source))
                                {
                                    if (pwUi.PWCtrl != null)
                                    {
                                        var uitype1 = pwUi.PWCtrl.UiTyp;
                                        var uitypeinfo1 = pwUi.PWCtrl.UiTypInfo;
                                        if (uitype1 == QuaneVelEnumUserinterfaceType.FDT_VALUE)
                                        {
                                            var nodeInfo = clsQuaneVelHelpers.GetControlInformation(src, uitype1, uitypeinfo1);
                                            if (nodeInfo != null)
                                            {
                                                if (nodeInfo.UiTyp.HasValue)
                                                {
                                                    uitype1 = nodeInfo.UiTyp.Value;
                                                    uitypeinfo1 = nodeInfo.UiTypInfo;
                                                }
                                            }
                                        }

                                        if ((uitype1 == QuaneVelEnumUserinterfaceType.PROJECTNAVIGATOR) &&
                                            uitypeinfo1.StartsWith("FUNCTIONID="))
                                        {
                                            uitypeinfo1 = uitypeinfo1.Substring("FUNCTIONID=".Length);
                                        }

                                        if ((uitype1 == uitype2) && (uitypeinfo1 == uitypeinfo2))
                                        {
                                            vmResult = ui;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // With no match, the window control is created and loaded into a new
                // ctrlQuaneVelUI. The first error from either step is thrown after both have had
                // their chance.
                if (vmResult == null)
                {
                    Exception ex = null;
                    IQuaneVelWindow wnd = clsQuaneVelHelpers.GetWindowControl(src, uitype, uitypeinfo, pwctrl, out ex);
                    if (ex == null)
                    {
                        ctrlQuaneVelUI ctrl = new ctrlQuaneVelUI();
                        ex = ctrl.LoadUi(src, uitype, uitypeinfo, windowtyp, wnd);
                        if (ex == null)
                        {
                            vmResult = ctrl.ViewModel;
                        }
                    }

                    if (ex != null)
                    {
                        throw ex;
                    }
                }

                // The reused or new view is shown. A missing PWCtrl counts as a cancel, so the
                // view is closed and disposed before the cancel exception is raised.
                if (vmResult != null)
                {
                    ShowUi(vmResult, src as IQuaneVelProjectNode);
                    result = ((clsVMQuaneVelUI) vmResult).PWCtrl;
                    if (result == null)
                    {
                        CloseUI(vmResult);
                        throw new PWID.Exceptions.QuaneVelExceptionUserCancel();
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// The cache is cleared before the language is switched, so no text from the old language
        /// is served afterwards. Then the main window updates its own texts.
        /// </summary>
        private void ProgramParameterLanguage_Changed(object sender, EventArgs e)
        {
            lock (m_ItemTextList)
            {
                m_ItemTextList.Clear();
            }

            MainLanguage.SetLanguage(PWApp.ProgramParameterLanguage.ValueFromString);
            m_MainWnd.SetLanguage(MainLanguage);
        }

        private void PWApp_RepresentationModeChanged(object sender, EventArgs e)
        {
            // Reapplies the colours whenever the core reports a new representation mode.
            SetRepresentationMode();
        }

        /// <summary>
        /// Drops the catalogue cache under its lock and raises CatalogueChanged, so listeners that
        /// read CatalogueList get a fresh list. Exceptions are reported and not passed on, and
        /// TraceOut is skipped when one occurs.
        /// </summary>
        private void Action_ScanDeviceCatalogueEvent(object sender, PWID.EventArgs.QuaneVelEventActionBaseArgs e)
        {
            try
            {
                PWUtil5.PWDebug.TraceIn();
                lock (m_LockCatalogueListObject)
                {
                    m_CatalogueList = null;
                }

                CatalogueChanged?.Invoke(this, new EventArgs());
                PWDebug.TraceOut();
            }
            catch (Exception ex)
            {
                PWUtil5.PWDebug.ShowException(ex);
            }
        }

        IQuaneVelWindow IQuaneVelFrameConnector.GetProgressWindow(
            string id,
            string invokeid,
            EventHandler<QuaneVelEventWindowArgs> windowloadedcallback,
            string title,
            IQuaneVelDescriptor src)
        {
            // Each call creates a new progress window from the given arguments.
            return new wpfProgress(id, invokeid, windowloadedcallback, title, src);
        }

        IQuaneVelWindow IQuaneVelFrameConnector.GetWindow(IQuaneVelDescriptor source,
            QuaneVelEnumUserinterfaceType uityp,
            string uitypinfo,
            EventHandler<QuaneVelEventWindowArgs> windowloadedcallback, IQuaneVelControl pwctrl)
        {
            // The About window is used only for a UI kernel source asking for About. Every other
            // request gets a generic dialog.
            IQuaneVelWindow result = null;
            if (source is IQuaneVelUIKernel && uityp == QuaneVelEnumUserinterfaceType.About)
            {
                result = new wpfAbout(source);
            }
            else
            {
                result = new wpfQuaneVelDialog(source, uityp, uitypinfo,windowloadedcallback, pwctrl);
            }

            return result;
        }

        IQuaneVelWindow IQuaneVelFrameConnector.GetWindowControl(
            IQuaneVelDescriptor source,
            QuaneVelEnumUserinterfaceType uityp,
            string uitypinfo,
            IQuaneVelControl pwctrl)
        {
            // Each call creates a new embedded WPF container for the requested interface.
            return new ctrlEmbeddedWPFControlContainer(source, uityp, uitypinfo, pwctrl);
        }

        QuaneVelEnumMessageReturn IQuaneVelFrameConnector.ShowParameterChangedDialog()
        {
            // ID_NO is only the initial value. Both branches overwrite it with the dialog's
            // answer, and worker-thread calls wait for the dispatcher.
            QuaneVelEnumMessageReturn result = QuaneVelEnumMessageReturn.ID_NO;
            if (GUIThreadInvokeRequired)
            {
                result = (QuaneVelEnumMessageReturn) GUIThreadInvoke(
                    new Func<QuaneVelEnumMessageReturn>(((IQuaneVelFrameConnector) this).
                    ShowParameterChangedDialog));
            }
            else
            {
                result = wpfParameterChanged.FactoryShowDialog(MainWindow);
            }

            return result;
        }

        IQuaneVelWindow IQuaneVelFrameConnector.ShowWindow(AsyncResult<string> result, string invokeid,
            IQuaneVelDescriptor src, QuaneVelEnumUserinterfaceType typ,
            string typinfo, IQuaneVelControl ctrl)
        {
            // From a worker thread, the call is replayed on the dispatcher and the caller waits
            // for the window it returns. On the dispatcher thread, errors from ShowQuaneVelUi are
            // caught. Without an async result they are shown as a message, except user cancel.
            // With one, the result is completed with the window Id (an empty string when there is
            // no window) or with the exception, and no message is shown.
            IQuaneVelWindow pwwnd = null;
            if (GUIThreadInvokeRequired)
            {
                pwwnd = GUIThreadInvoke(
                    new Func<AsyncResult<string>, string, IQuaneVelDescriptor, QuaneVelEnumUserinterfaceType, string, IQuaneVelControl, IQuaneVelWindow>(
                        ((IQuaneVelFrameConnector) this).ShowWindow), result, invokeid, src, typ,
                    typinfo, ctrl) as IQuaneVelWindow;
            }
            else
            {
                Exception ex = null;

                try
                {
                    pwwnd = ShowQuaneVelUi(src, typ, typinfo, ctrl);
                }
                catch (Exception ex2)
                {
                    ex = ex2;
                }

                if (result == null)
                {
                    if ((ex != null) && !(ex is PWID.Exceptions.QuaneVelExceptionUserCancel))
                    {
                        clsQuaneVelHelpers.ShowErrorMessage(PWApp.PWPO, "ShowUi Error", ex);
                    }
                }
                else
                {
                    if (ex == null)
                    {
                        string strResultValue = "";
                        if (pwwnd != null)
                        {
                            strResultValue = pwwnd.Id;
                        }

                        result.SetAsCompleted(strResultValue);
                    }
                    else
                    {
                        result.SetAsCompleted(ex);
                    }
                }
            }

            return pwwnd;
        }

        object IQuaneVelFrameConnector.ShowProgressDialog(clsProgressWindowResources resources,
            Func<object[], AsyncCallback, object, IAsyncResult> beginaction,
            Func<IAsyncResult, object> endaction, Func<bool> cancelaction,
            object defresult, params object[] args)
        {
            // Modal over the main window; the factory drives the begin, end and cancel delegates
            // and supplies defresult.
            return wpfProgressInternal.FactoryShowDialog(MainWindow, resources, beginaction, endaction, cancelaction, defresult, args);
        }

        bool IQuaneVelFrameConnector.ShowAsyncActionDialog(string title, ReadOnlyCollection<IQuaneVelAsyncActionProvider> actionlist)
        {
            // Shows the action list in a modal dialog over the main window and returns the
            // factory's answer.
            return wpfAsyncAction.FactoryShowDialog(MainWindow, title, actionlist);
        }

        IQuaneVelCatalogueNode IQuaneVelFrameConnector.ShowSelectCatalogueNodeDialog(
            IQuaneVelProjectNode parentcataloguenode)
        {
            // The dialog's selection is returned as is.
            return wpfSelectCatalogueNode.FactoryShowDialog(MainWindow, parentcataloguenode);
        }

        void IQuaneVelFrameConnector.SetNonModalProgress(IQuaneVelDescriptor src, float progressvalue,
            string progressstatetext)
        {
            // Marshalled to the dispatcher, because the main window view model is changed. Only
            // the source and value are forwarded; MainWindow must be a wpfMain at this point.
            if (GUIThreadInvokeRequired)
            {
                GUIThreadInvoke(new Action<IQuaneVelDescriptor, float, string>(((IQuaneVelFrameConnector) this).SetNonModalProgress), src, progressvalue,
                    progressstatetext);
                return;
            }

            var mainWnd = (wpfMain)MainWindow;
            mainWnd.ViewModel.SetProgress(src, progressvalue);
        }

        bool IQuaneVelFrameConnector.ShowDialog(IQuaneVelWindow pwwnd)
        {
            // A WPF Window is shown modally, owned by the main window, and true is returned only
            // when its dialog result is true, not false or null. Any other window is shown through
            // BeginShow with a fresh GUID and EndShow, and false is returned when BeginShow
            // returns null.
            bool result = false;
            if (pwwnd is Window)
            {
                var wnd = (Window) pwwnd;
                wnd.Owner = MainWindow;
                bool? res = wnd.ShowDialog();
                if (res == true)
                {
                    result = true;
                }
            }
            else
            {
                var res = pwwnd.BeginShow(clsGuid.GetGuid(false), null, null);
                if (res != null)
                {
                    result = pwwnd.EndShow(res);
                }
            }

            return result;
        }
        string IQuaneVelFrameConnector.SingleMutexId => "{1DBFB91C-6069-4AF7-84C9-DC6EFDEBEFFA}";
        QuaneVelEnumWindowState IQuaneVelFrameConnector.MainWindowState
        {
            // The enum values are cast directly in both directions, so QuaneVelEnumWindowState
            // must keep the same numeric values as WindowState.
            get => (QuaneVelEnumWindowState)m_MainWnd.WindowState;
            set => m_MainWnd.WindowState = (WindowState)value;
        }
        void IQuaneVelFrameConnector.Shutdown()
        {
            // Goes to Application.Shutdown with its default exit code.
            Shutdown();
        }

        /// <summary>
        /// Startup order matters. The splash window shows first so early message boxes have an
        /// owner. Culture, theme, font and colours are set before any main window exists.
        /// PWApp.Initialize then runs DoWpfStartup; base.OnStartup runs only if it succeeds,
        /// otherwise the exit code is -1. Any exception is shown in a plain message box and ends
        /// with -2.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            try
            {
                m_StartUpWnd = new wpfStartup();
                m_StartUpWnd.Show();
                // WPF elements otherwise format bindings with en-US. Overriding the Language
                // metadata makes numbers and dates follow the current culture, and this metadata
                // can be overridden only once per type.
                FrameworkElement.LanguageProperty.OverrideMetadata(typeof(FrameworkElement),
                    new FrameworkPropertyMetadata(
                        XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag)));
                ApplicationThemeHelper.UpdateApplicationThemeName();
                foreach (var dict in Application.Current.Resources.MergedDictionaries)
                {
                    if (dict.Source.OriginalString.EndsWith(@"Dictionary\QuaneVelDictionary.xaml"))
                    {
                        // The "folder#family" form makes WPF load the family from font files in
                        // the application's Fonts folder.
                        dict["PWFontFamily"] =
                            new FontFamily(Path.Combine(GlobalConsts.GetApplicationPath(), "Fonts", "#Fedra Sans Pro Book"));
                        break;
                    }
                }

                PWApp = new clsQuaneVelApplication(this);
                PWApp.RepresentationModeChanged += PWApp_RepresentationModeChanged;
                MainLanguage = new Language(GlobalConsts.GetApplicationPath(), "PWWPFLNG", "ENG", "English", 1033);
                MainLanguage.SetLanguage(PWApp.ProgramParameterLanguage.ValueFromString);
                Statics.Language = MainLanguage;
                // Only dark mode is applied here; light mode keeps the dictionary's existing
                // entries.
                if (PWApp.ProgramParameterRepresentationMode ==
                    PWUtil5.enumRepresentation.Dark)
                {
                    SetRepresentationMode();
                }

                // The splash window is wrapped as a Forms parent, so windows the core shows during
                // initialization have an owner.
                if (PWApp.Initialize(DoWpfStartup, new PWUtil.WPF.Classes.General.clsFormsParentWrapper(m_StartUpWnd)))
                {
                    base.OnStartup(e);
                }
                else
                {
                    Shutdown(-1);
                }

                // The splash window is closed whether initialization succeeded or not.
                m_StartUpWnd.Close();
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show($@"QuaneVel Startup Exception: {ex.ToString()}");
                Shutdown(-2);
            }
        }

        /// <summary>
        /// Stores the recent and template lists unless running in sandbox mode, and only the lists
        /// that were loaded. It then releases the log and shuts down the core before ending the
        /// process.
        /// </summary>
        protected override void OnExit(ExitEventArgs e)
        {
            if (PWApp != null)
            {
                if (PWApp.SandBoxMode == false)
                {
                    if (m_RecentFileList != null)
                    {
                        clsFileDescription.FactorySaveFileList(PWApp, CPREVFILES, m_RecentFileList, false);
                    }

                    if (m_TemplateFileList != null)
                    {
                        clsFileDescription.FactorySaveFileList(PWApp, CPREVTEMPLATEFILES, m_TemplateFileList, true);
                    }
                }

                if (m_FileLog != null)
                {
                    m_FileLog.Dispose();
                    m_FileLog = null;
                }

                PWApp.Shutdown();
                PWApp = null;
            }

            base.OnExit(e);

            // The exit code given to Shutdown, such as -1 after a failed start, ends the process.
            Environment.Exit(e.ApplicationExitCode);
        }

        /// <summary>
        /// Called back from PWApp.Initialize. It sets up logging and event subscriptions, loads the
        /// recent list, reads the command line, creates the main window with its content, and
        /// returns it as the Forms parent. The order follows the code: the start content is chosen
        /// after the addin, template and project entries are read, and the main window is shown and
        /// set as MainWindow only at the end.
        /// </summary>
        private System.Windows.Forms.IWin32Window DoWpfStartup(QuaneVel.clsCmdLine cmdline)
        {
            var prot = cmdline.GetCmdLineEntry("PROT");
            if (prot != null)
            {
                m_FileLog = new clsFileLogging(PWApp.PWBO.Log, prot.Value);
            }

            PWApp.PWBO.Action.ScanDeviceCatalogueEvent += Action_ScanDeviceCatalogueEvent;
            PWApp.ProgramParameterLanguage.Changed += ProgramParameterLanguage_Changed;
            PWApp.PWBO.Project.NameChangeEvent += Project_NameChangeEvent;
            m_RecentFileList = clsFileDescription.FactoryReadFileList(PWApp, CPREVFILES, CMAXFILECOUNT, false);
            var addinid = "";
            IQuaneVelAddinKernel application = null;
            QuaneVelEnumUserinterfaceType uitype = default(QuaneVelEnumUserinterfaceType);
            var uitypeinfo = "";
            var winTyp = "";
            var templatename = "";
            var projectname = "";
            // SEAMLESSMAINWINDOW is honoured only together with EXCLUSIVEADDIN. Its negation is
            // passed to the wpfMain constructor.
            var exclusiveaddin = cmdline.GetCmdLineEntry("EXCLUSIVEADDIN") != null;
            var seamlessmainwindow = false;
            if (exclusiveaddin)
            {
                seamlessmainwindow = cmdline.GetCmdLineEntry("SEAMLESSMAINWINDOW") != null;
            }
            // An EP entry is split into separate entries that are added to the command line. The
            // reads below then handle them as if they had been given one by one.
            var cmdentry = cmdline.GetCmdLineEntry("EP");
            if (cmdentry != null) //EntryPoint
            {
                var epDesc = new clsEntryPointDesc(cmdentry.Value);
                cmdline.AddCmdLineEntry("ADDIN", epDesc.AddinId);
                cmdline.AddCmdLineEntry("UITYPE", epDesc.UiTyp.ToString());
                cmdline.AddCmdLineEntry("CONFIGSTRING", epDesc.UiTypInfo);
                cmdline.AddCmdLineEntry("TEMPLATE", epDesc.Template);
                cmdline.AddCmdLineEntry("EPAPROFILE", epDesc.EpaProfile);
                cmdline.AddCmdLineEntry("WINDOWTYPE", epDesc.WindowType);
            }

            cmdentry = cmdline.GetCmdLineEntry("TEMPLATE");
            if (cmdentry != null)
            {
                templatename = cmdentry.Value;
            }

            cmdentry = cmdline.GetCmdLineEntry("PROJECT");
            if (cmdentry != null)
            {
                projectname = cmdentry.Value;
            }

            cmdentry = cmdline.GetCmdLineEntry("ADDIN");
            if (cmdentry != null)
            {
                addinid = cmdentry.Value;
                // The addin Id must equal the argument exactly. If none matches, an error is shown
                // and no addin UI is started.
                foreach (IQuaneVelAddinKernel addin in PWApp.PWPO.AddinCollection)
                {
                    if (addin.Id == addinid)
                    {
                        application = addin;
                        break;
                    }
                }

                if (application == null)
                {
                    PWDebug.ShowError(PWApp.PWPO, "Cmline argument /ADDIN: Addin not found!");
                }
                else
                {
                    cmdentry = cmdline.GetCmdLineEntry("UITYPE");
                    if (cmdentry != null)
                    {
                        try
                        {
                            // UITYPE has to be numeric. A bad value is reported and uitype keeps
                            // its default.
                            uitype = (QuaneVelEnumUserinterfaceType) Convert.ToInt32(cmdentry.Value);
                        }
                        catch
                        {
                            PWDebug.ShowError(PWApp.PWPO, "Cmline argument /UITYPE: Invalid UITYPE");
                        }
                    }
                    else
                    {
                        PWDebug.ShowError(PWApp.PWPO, "Cmline argument /ADDIN: Cmdline argument UITYPE not found");
                    }

                    cmdentry = cmdline.GetCmdLineEntry("CONFIGSTRING");
                    if (cmdentry != null)
                    {
                        uitypeinfo = cmdentry.Value;
                    }

                    cmdentry = cmdline.GetCmdLineEntry("WINDOWTYPE");
                    if (cmdentry != null)
                    {
                        winTyp = cmdentry.Value;
                    }
                }
            }

            m_MainWnd = new wpfMain(!seamlessmainwindow);
            // Any addin, project or template argument gets the normal or exclusive main content.
            // Without them, the startup wizard is shown.
            if ((application != null) || !string.IsNullOrEmpty(projectname) || !string.IsNullOrEmpty(templatename))
            {
                if (exclusiveaddin)
                {
                    SetMainCnt(new ctrlMainCntExclusivAddin());
                }
                else
                {
                    SetMainCnt(new ctrlMainCntQuaneVel());
                }

                try
                {
                    // Priority is addin, then project, then template. When an addin comes with a
                    // template, the template is opened first, and if that fails the addin is not
                    // started.
                    if (application != null) //StartUI
                    {
                        if (!string.IsNullOrEmpty(templatename))
                        {
                            if (!clsActionOpenTemplate.FactoryOpenTemplate(templatename))
                            {
                                application = null;
                            }
                        }

                        if (application != null)
                        {
                            bool modalUI = true;
                            bool showAsModalDialog = true;
                            QuaneVelEnumWindowDisplayTyp windowTyp = QuaneVelEnumWindowDisplayTyp.Normal;
                            bool modalForcedBySource = false;
                            // An empty progId or an Unknown window type starts the addin through
                            // BeginStartApplication. Otherwise the UI is modal only for Modal or
                            // ModalMaximized. A WINDOWTYPE argument overrides this: "MDI", in any
                            // case, shows the window embedded, and any other value shows it
                            // modally.
                            var progId = modUseCase.GetUserInterfaceProgId(application, uitype, uitypeinfo, ref windowTyp, ref modalForcedBySource);
                            if ((progId != "") && (windowTyp != QuaneVelEnumWindowDisplayTyp.Unknown))
                            {
                                modalUI = false;
                                if ((windowTyp != QuaneVelEnumWindowDisplayTyp.Modal) && (windowTyp != QuaneVelEnumWindowDisplayTyp.ModalMaximized))
                                {
                                    showAsModalDialog = false;
                                }
                            }

                            if (modalUI)
                            {
                                application.BeginStartApplication(uitype, uitypeinfo, null, null);
                            }
                            else //NonModalUI :
                            {
                                if (winTyp != "")
                                {
                                    showAsModalDialog = winTyp.ToUpper() != "MDI";
                                }

                                if (showAsModalDialog)
                                {
                                    AsyncActionHelper.ShowModalWindow(PWApp.PWPO, application, uitype,
                                        uitypeinfo);
                                }
                                else
                                {
                                    PWApp.PWPO.BeginShowWindow(clsGuid.GetGuid(false),
                                        application, uitype, uitypeinfo, null, null);
                                }
                            }
                        }
                    }
                    else if (!string.IsNullOrEmpty(projectname))
                    {
                        clsActionOpenProject.FactoryOpenProject(projectname);
                    }
                    else if (!string.IsNullOrEmpty(templatename))
                    {
                        clsActionOpenTemplate.FactoryOpenTemplate(templatename);
                    }
                }
                catch (Exception ex)
                {
                    // Errors from the command-line action are reported, and startup goes on to
                    // show the main window.
                    PWDebug.ShowError(PWApp.PWPO, "Cmline action error: " + ex.Message);
                }
            }
            else
            {
                // The startup wizard is wrapped in a fullscreen container over normal main
                // content.
                SetMainCnt(ctrlMainCntFullscreenContainer.FactoryCreateControl(
                    new ctrlMainCntQuaneVel(),
                    ctrlUIStartupWizard.FactoryCreateControl(""), false, false, true));
            }

            m_MainWnd.Show();
            MainWindow = m_MainWnd;
            return new clsFormsParentWrapper(m_MainWnd);
        }

        public event EventHandler CatalogueChanged;

        /// <summary>
        /// Adds the new project name to the recent list whenever it is not empty. Exceptions are
        /// reported, not passed on.
        /// </summary>
        private void Project_NameChangeEvent(object sender, PWID.EventArgs.QuaneVelEventBaseArgs e)
        {
            try
            {
                PWUtil5.PWDebug.TraceIn();
                var prjfilename = PWApp.PWBO.Project.Name;
                if (!string.IsNullOrEmpty(prjfilename))
                {
                    ((App) Current).AddRecentFile(prjfilename);
                }

                PWDebug.TraceOut();
            }
            catch (Exception ex)
            {
                PWUtil5.PWDebug.ShowException(ex);
            }
        }

        /// <summary>
        /// Wired to Startup in App.xaml, so it runs during base.OnStartup after the direct call at
        /// the start of OnStartup.
        /// </summary>
        private void OnAppStartup_UpdateThemeName(object sender, StartupEventArgs e)
        {
            ApplicationThemeHelper.UpdateApplicationThemeName();
        }
    }
}
