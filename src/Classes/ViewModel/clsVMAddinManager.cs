/*
 * Holds the view models for the add-in list, two progress windows and a runner that executes
 * asynchronous actions in sequence. The add-in manager loads every add-in description in
 * InitializeData and keeps them in m_AddinAllList. On each search it rebuilds the bound AddinList
 * and a summary line from the free search text, per-column search texts and ticked per-column
 * filter choices. Public SearchItems only forwards to the clsSearchHelper handed in through
 * ISearch.SetSearchHelper, while the filtering itself lives in ISearch.SearchItems. The async
 * runner starts each wrapped action when the previous one reports Done, and closes its window when
 * the list ends, an action fails to start or cancel was set.
 */
using DevExpress.Xpf.Docking;
using QuaneVel.Classes.View.GridControl;
using PWID.Interfaces;
using PWUtil.WPF.Classes;
using PWUtil.WPF.Classes.Action;
using PWUtil.WPF.Classes.Data;
using PWUtil.WPF.Classes.GridControl;
using PWUtil.WPF.Classes.General;
using PWUtil.WPF.Controls;
using PWUtil.WPF.Interfaces;
using PWUtil.WPF.Windows;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Data;
using System.Windows.Media;
using System.IO.Ports;
using System.Linq;
using System.Windows.Threading;
using System.Xml.Schema;
using System.Runtime.CompilerServices;
using QuaneVelNetWPF;
using System.Collections;
using QuaneVel.Interfaces;
using PWUtil5;

namespace QuaneVel.Classes.ViewModel
{
    public class clsVMAddinManager : clsVMBaseUI, ISearch
    {
        #region Felder
        /// <summary>
        /// Language section for every localized string of the manager, including the column
        /// captions shown in the search dialog.
        /// </summary>
        public const string CLNGSECTION = "wpfAddinManager";
        /// <summary>
        /// Every loaded add-in; null until InitializeData runs, and the vendor branch of
        /// GetFilterList iterates it.
        /// </summary>
        private List<clsVMAddinNodeItem> m_AddinAllList;
        /// <summary>
        /// Filtered subset exposed as AddinList; each completed search replaces it as a whole
        /// rather than editing it in place.
        /// </summary>
        private ObservableCollection<clsVMAddinNodeItem> m_AddinList;
        /// <summary>
        /// Set by InitializeData; until then ISearch.SearchItems returns at once.
        /// </summary>
        private bool m_InitializeDataCalled;
        private float m_Progress;
        /// <summary>
        /// Progress value at the last UI refresh, so refreshes happen only about every five points.
        /// </summary>
        private float m_ProgressOld;
        private clsVMAddinNodeItem m_SelectedItem;
        private string m_AdditionalInfo = "";
        /// <summary>
        /// Cached filter choices per column; cleared on a forced reload and rebuilt lazily by
        /// GetFilterList.
        /// </summary>
        private Dictionary<enumAddinNodeColumn, SortedList<string, clsColumnFilterItem>> m_ColumnFilterItemList = new Dictionary<enumAddinNodeColumn, SortedList<string, clsColumnFilterItem>>();
        /// <summary>
        /// Per column, the compare values of the ticked choices. A column is present only while at
        /// least one choice is ticked, and an item must match every listed column.
        /// </summary>
        private Dictionary<enumAddinNodeColumn, List<object>> m_ColumnFilterItemMatchList = new Dictionary<enumAddinNodeColumn, List<object>>();
        /// <summary>
        /// Per column, a non-empty search text entered through the dialog; an empty text removes
        /// the entry instead of being stored.
        /// </summary>
        private Dictionary<enumAddinNodeColumn, string> m_ColumnSearchTextList = new Dictionary<enumAddinNodeColumn, string>();
        private string m_AddinInfoText;
        private string m_AddinOptionsText;
        private string m_SearchText = "";
        private clsSearchHelper m_SearchHelper = null;
        #endregion
        #region Konstruktor
        public clsVMAddinManager()
        {
            CommandColumnPopup = new clsCommand(CommandColumnPopup_Action);

            var app = (QuaneVelNetWPF.App)Application.Current;

            // Localized captions for the info and options buttons, with English fallbacks.
            m_AddinInfoText = app.MainLanguage.GetString(clsVMAddinManager.CLNGSECTION, "btAddinInfo", "About");
            m_AddinOptionsText = app.MainLanguage.GetString(clsVMAddinManager.CLNGSECTION, "btAddinOptions", "Options");
        }
        #endregion

        #region Dispose(bool disposing)
        /// <summary>
        /// Disposes the search helper only on explicit disposal, but drops the reference in both
        /// cases, so later SearchItems calls do nothing.
        /// </summary>
        protected override bool Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_SearchHelper != null)
                    m_SearchHelper.Dispose();
            }
            m_SearchHelper = null;
            return base.Dispose(disposing);
        }
        #endregion

        #region Properties
        public string AddinInfoText
        {
            get { return m_AddinInfoText; }
        }
        public string AddinOptionsText
        {
            get { return m_AddinOptionsText; }
        }
        public ObservableCollection<clsVMAddinNodeItem> AddinList
        {
            get { return m_AddinList; }
        }

        /// <summary>
        /// Notifies only on a real change; ISearch.SearchItems writes the field directly and raises
        /// the notification itself.
        /// </summary>
        public string AdditionalInfo
        {
            get { return m_AdditionalInfo; }
            private set
            {
                if (m_AdditionalInfo != value)
                {
                    m_AdditionalInfo = value;
                    OnPropertyChanged("AdditionalInfo");
                }
            }
        }
        public ICommand CommandColumnPopup { get; private set; }

        /// <summary>
        /// Returns the cached choices for a column or builds them. Load-at-start gets fixed
        /// true/false entries, state gets one entry per enumAddinLoadState value, and vendor gets
        /// the distinct vendors. Any other column gets an empty list, which makes ShowColumnPopup
        /// offer a search text instead.
        /// </summary>
        private SortedList<string, clsColumnFilterItem> GetFilterList(enumAddinNodeColumn columnindex)
        {
            SortedList<string, clsColumnFilterItem> list = null;
            var app = (QuaneVelNetWPF.App)Application.Current;
            if (m_ColumnFilterItemList.ContainsKey(columnindex))
            {
                list = m_ColumnFilterItemList[columnindex];
            }
            else
            {
                list = new SortedList<string, clsColumnFilterItem>();
                switch (columnindex)
                {
                    case enumAddinNodeColumn.ColumnLoadAtStart:
                        {
                            list.Add("load ad start", new clsColumnFilterItem(app.GetString(enumItemText.AddinLoadAtStart), true));
                            list.Add("not load at start", new clsColumnFilterItem(app.GetString(enumItemText.AddinNotLoadAtStart), false));
                            break;
                        }
                    case enumAddinNodeColumn.ColumnState:
                        {
                            foreach (enumAddinLoadState state in Enum.GetValues(typeof(enumAddinLoadState)))
                            {
                                // The caption is the item text named AddinLoadState plus the state
                                // name; if no such item text exists, the NotLoaded text is used.
                                list.Add(state.ToString(), new clsColumnFilterItem(app.GetString(ToolFunctions.ParseEnum<enumItemText>("AddinLoadState" + state.ToString(), enumItemText.AddinLoadStateNotLoaded)), state));
                            }
                            break;
                        }
                    default:
                        {
                            foreach (clsVMAddinNodeItem item in m_AddinAllList)
                            {
                                if (columnindex == enumAddinNodeColumn.ColumnVendor)
                                {
                                    if (!list.ContainsKey(item.Vendor))
                                    {
                                        string caption = item.Vendor;
                                        // An empty vendor gets a readable placeholder caption but
                                        // keeps the empty string as key and compare value, so it
                                        // still matches add-ins without a vendor.
                                        if (string.IsNullOrEmpty(caption))
                                            caption = app.GetString(enumItemText.EmptySearchItem);
                                        list.Add(item.Vendor, new clsColumnFilterItem(caption, item.Vendor));
                                    }
                                }
                            }
                            break;
                        }
                }

                // Choices rebuilt after a forced reload keep the ticks of the match list in use.
                if (m_ColumnFilterItemMatchList.ContainsKey(columnindex))
                {
                    foreach (var pair in list)
                    {
                        pair.Value.UseAsFilter = m_ColumnFilterItemMatchList[columnindex].Contains(pair.Value.CompareValue);
                    }
                }
                // Cached so that ticks toggled in one popup stay on the same choice objects in
                // later popups.
                m_ColumnFilterItemList[columnindex] = list;
            }
            return list;
        }
        bool ISearch.IsResetAllButtonVisible { get { return true; } }
        public bool IsSorted
        {
            get { return true; }
        }
        /// <summary>
        /// Raises ProgressVisible whenever the value moves to or from zero. Otherwise it forces a
        /// UI refresh only after a gain of more than five points: from 1, values up to 6 pass
        /// silently and 7 triggers a refresh.
        /// </summary>
        public float Progress
        {
            get { return m_Progress; }
            set
            {
                if (m_Progress != value)
                {
                    bool oldzero = false;
                    if ((m_Progress <= 0) || (value <= 0))
                    {
                        oldzero = true;
                    }

                    m_Progress = value;

                    OnPropertyChanged("Progress");

                    if (oldzero)
                    {
                        m_ProgressOld = m_Progress;
                        OnPropertyChanged("ProgressVisible");
                    }
                    else
                    {
                        if (m_Progress > (m_ProgressOld + 5))
                        {
                            m_ProgressOld = m_Progress;
                            // An empty Background-priority Invoke returns only after pending
                            // higher-priority dispatcher work such as rendering has run, so the
                            // bar redraws during the long loop.
                            Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() => { }));
                        }
                    }
                }
            }
        }
        public bool ProgressVisible
        {
            get { return m_Progress > 0; }
        }
        public clsVMAddinNodeItem SelectedItem
        {
            get { return m_SelectedItem; }
            set
            {
                m_SelectedItem = value;
                OnPropertyChanged("SelectedItem");
            }
        }

        #endregion

        #region Methoden
        /// <summary>
        /// Loads all add-ins only once unless force is set; a forced reload also drops cached
        /// filter choices, but checked match lists and column texts stay in use, and rebuilt
        /// choices show their ticks.
        /// </summary>
        public void InitializeData(bool force = false)
        {
            if ((!force) && (m_AddinAllList != null)) return;

            m_InitializeDataCalled = true;

            m_AddinAllList = new List<clsVMAddinNodeItem>();
            m_ColumnFilterItemList.Clear();

            // Each description returned by the wrapper becomes one node item owned by this
            // manager; the dictionary keys are not used.
            Dictionary<string, clsAddinDesc> addindescriptions = clsAddinWrapper.FactoryGetAddinDescriptions();
            foreach (KeyValuePair<string, clsAddinDesc> pair in addindescriptions)
            {
                m_AddinAllList.Add(new clsVMAddinNodeItem(this, pair.Value));
            }
            // The refresh runs only through the search helper; without one, the new list is not
            // shown until a helper is set.
            SearchItems();
        }

        /// <summary>
        /// Opens a context menu at the header element with reset, ascending and descending sort,
        /// followed by either one checkable entry per filter choice or, for columns without
        /// choices, one entry that asks for a search text. Every filter action ends by calling
        /// SearchItems.
        /// </summary>
        private void ShowColumnPopup(UIElement element, EnhancedDataGrid grid, enumAddinNodeColumn columnindex)
        {
            Action<clsAction> action = null;
            SortedList<string, clsColumnFilterItem> filterlist = GetFilterList(columnindex);
            ContextMenu menu = new ContextMenu();
            QuaneVelNetWPF.App app = (QuaneVelNetWPF.App)Application.Current;

            //reset all filters
            action = (clsAction a) =>
            {
                if (m_ColumnFilterItemList.ContainsKey(columnindex))
                {
                    foreach (var item in m_ColumnFilterItemList[columnindex])
                    {
                        item.Value.UseAsFilter = false;
                    }
                }

                // Removes the column's ticked choices if it has any; only for a column without
                // them is the search text removed.
                if (m_ColumnFilterItemMatchList.ContainsKey(columnindex))
                {
                    m_ColumnFilterItemMatchList.Remove(columnindex);
                }
                else if (m_ColumnSearchTextList.ContainsKey(columnindex))
                {
                    m_ColumnSearchTextList.Remove(columnindex);
                }

                SearchItems();
            };
            menu.Items.Add(new clsAction(app.GetString(enumItemText.ColumnPopupResetFilter), action).GetMenuItem(true));

            menu.Items.Add(new Separator());

            // Command zum Aufwartssortieren
            action = (clsAction a) =>
            {
                // Columns are looked up by the enum name, so the grid's column names must equal
                // the enumAddinNodeColumn names.
                DataGridColumn col = grid.GetColumn(columnindex.ToString());
                if (col != null)
                    grid.SetSort(col, ListSortDirection.Ascending);
            };
            menu.Items.Add(new clsAction(app.GetString(enumItemText.ColumnPopupAscending), action).GetMenuItem(true));

            // Command zum Abwärtssortieren
            action = (a) =>
            {
                DataGridColumn col = grid.GetColumn(columnindex.ToString());
                if (col != null)
                    grid.SetSort(col, ListSortDirection.Descending);
            };
            menu.Items.Add(new clsAction(app.GetString(enumItemText.ColumnPopupDescending), action).GetMenuItem(true));

            menu.Items.Add(new Separator());

            if (filterlist != null && filterlist.Count > 0)
            {
                foreach (var pair in filterlist)
                {
                    action = (a) =>
                    {
                        // Toggles this choice, then rebuilds the column's whole match list from
                        // all ticks. Ticking vendors A and B stores [A, B]; unticking both removes
                        // the column from m_ColumnFilterItemMatchList.
                        pair.Value.UseAsFilter = !pair.Value.UseAsFilter;

                        List<object> matchlist = new List<object>();
                        foreach (var item in filterlist)
                        {
                            if (item.Value.UseAsFilter)
                            {
                                matchlist.Add(item.Value.CompareValue);
                            }
                        }
                        if (matchlist.Count > 0)
                            m_ColumnFilterItemMatchList[columnindex] = matchlist;
                        else if (m_ColumnFilterItemMatchList.ContainsKey(columnindex))
                        {
                            m_ColumnFilterItemMatchList.Remove(columnindex);
                        }

                        SearchItems();
                    };
                    var menuitem = new clsAction(pair.Value.Value, action).GetMenuItem(true);
                    // The tick mirrors UseAsFilter at the moment the menu is built, since a new
                    // menu is created for each popup.
                    menuitem.IsChecked = pair.Value.UseAsFilter;
                    menu.Items.Add(menuitem);
                }
            }
            else
            {
                action = (a) =>
                {
                    string searchtext = "";
                    if (m_ColumnSearchTextList.ContainsKey(columnindex))
                        searchtext = m_ColumnSearchTextList[columnindex];

                    // The current text is pre-filled. It is applied only when the dialog returns
                    // true. The caption comes from the language section keyed by column name, with
                    // the enum description as fallback.
                    if (wndGetSearchText.FactoryShowDialog(Window.GetWindow(element), app.MainLanguage.GetString(clsVMAddinManager.CLNGSECTION, columnindex.ToString(),
                        columnindex.GetDescription()), ref searchtext))
                    {
                        if (searchtext != "")
                            m_ColumnSearchTextList[columnindex] = searchtext;
                        else if (m_ColumnSearchTextList.ContainsKey(columnindex))
                        {
                            m_ColumnSearchTextList.Remove(columnindex);
                        }

                        SearchItems();
                    }
                };
                menu.Items.Add(new clsAction(app.GetString(enumItemText.ColumnPopupSetSearchFilter), action).GetMenuItem(true));
            }

            menu.PlacementTarget = element;
            menu.IsOpen = true;
        }
        /// <summary>
        /// Clears ticks, match lists and column texts, then empties SearchText, which raises
        /// SearchTextChanged only if the text was not already empty; no search is started here
        /// directly.
        /// </summary>
        void ISearch.ResetAllFilters()
        {
            foreach (var columnpair in m_ColumnFilterItemList)
            {
                foreach (var item in columnpair.Value)
                {
                    item.Value.UseAsFilter = false;
                }
            }

            m_ColumnFilterItemMatchList.Clear();
            m_ColumnSearchTextList.Clear();
            SearchText = "";
        }

        /// <summary>
        /// Keeps an item only if it matches the free search text (checked with a null column),
        /// every column search text and every column's match list. A cancelled background search
        /// leaves the previous list and info untouched.
        /// </summary>
        void ISearch.SearchItems(bool backgroundsearch, clsSearchHelper searchhelper)
        {
            if (!m_InitializeDataCalled) return;

            Progress = 1;

            bool abort = false;
            // Progress runs from 11 to 100 over the items and only ever rises. With 4 add-ins, the
            // first gives 11 + (int)(0.25 * 89) = 33 and the last gives 100.
            int progressadapt = (int)Progress + 10;
            float progressrange = 100 - progressadapt;

            int count = 0;
            ObservableCollection<clsVMAddinNodeItem> list = new ObservableCollection<clsVMAddinNodeItem>();
            foreach (clsVMAddinNodeItem item in m_AddinAllList)
            {
                if (backgroundsearch)
                {
                    // searchhelper is only used when backgroundsearch is set.
                    abort = searchhelper.BackgroundSearchCancled;
                    if (abort) break;
                }

                count++;
                int progress = progressadapt + (int)((float)count / (float)m_AddinAllList.Count * progressrange);
                if (progress > Progress)
                    Progress = progress;

                bool match = true;
                if (!string.IsNullOrEmpty(m_SearchText))
                {
                    match = item.MatchSearchText(null, m_SearchText);
                }

                if (match)
                {
                    foreach (var pair in m_ColumnSearchTextList)
                    {
                        match = item.MatchSearchText(pair.Key, pair.Value);
                        if (!match)
                            break;
                    }
                }

                if (match)
                {
                    foreach (var pair in m_ColumnFilterItemMatchList)
                    {
                        match = item.MatchColumn(pair.Key, pair.Value);
                        if (!match)
                            break;
                    }
                }

                if (match)
                {
                    list.Add(item);
                }
            }

            if (!abort)
            {
                // The list is swapped in as a whole and AddinList is notified at the end, so
                // bindings see one change per search.
                m_AddinList = list;

                var app = (QuaneVelNetWPF.App)Application.Current;

                if (m_AddinList.Count == 0)
                {
                    m_AdditionalInfo = app.MainLanguage.GetString(clsVMAddinManager.CLNGSECTION, "SearchNothingFound", "No addins available.");
                }
                else
                {
                    // With no filter at all the info only states the count; otherwise it lists
                    // each active filter and embeds them in a summary of found versus total
                    // add-ins.
                    if (string.IsNullOrEmpty(m_SearchText) && m_ColumnFilterItemMatchList.Count == 0 && m_ColumnSearchTextList.Count == 0)
                    {
                        m_AdditionalInfo = app.MainLanguage.GetString(clsVMAddinManager.CLNGSECTION, "SearchItemsFound", "%s1 addins available.", new string[] { m_AddinList.Count.ToString() });
                    }
                    else
                    {
                        m_AdditionalInfo = "";

                        // Each part gets a leading space when it is first and "; " otherwise.
                        // Match values are joined with ", " and wrapped as the column description
                        // followed by <values>.
                        if (!string.IsNullOrEmpty(m_SearchText))
                            m_AdditionalInfo += (m_AdditionalInfo != "" ? "; " : " ") + app.MainLanguage.GetString(clsVMAddinManager.CLNGSECTION, "SearchText", "searchtext <%s1>", new string[] { m_SearchText })
                                + " ";

                        foreach (var pair in m_ColumnFilterItemMatchList)
                        {
                            string fm = "";
                            foreach (var matchitem in pair.Value)
                            {
                                fm += (fm != "" ? ", " : "") + matchitem;
                            }
                            if (fm != "") fm = pair.Key.GetDescription() + " <" + fm + ">";
                            m_AdditionalInfo += (m_AdditionalInfo != "" ? "; " : " ") + fm;
                        }

                        foreach (var pair in m_ColumnSearchTextList)
                        {
                            m_AdditionalInfo += (m_AdditionalInfo != "" ? "; " : " ") + pair.Key.GetDescription() + " <" + pair.Value + ">";
                        }

                        m_AdditionalInfo = app.MainLanguage.GetString(clsVMAddinManager.CLNGSECTION, "SearchSummary", "%s1 from %s2 compatible addins for %s3 available.", new string[] { m_AddinList.Count.ToString(), m_AddinAllList.Count.ToString(), m_AdditionalInfo });
                    }
                }

                // Clears the selection, since the previously selected item may not be in the new
                // list.
                SelectedItem = null;
                OnPropertyChanged("AddinList");
                OnPropertyChanged("AdditionalInfo");
            }
            // Setting 100 then 0 hides the bar; the drop to zero raises ProgressVisible. This also
            // happens after an aborted search.
            Progress = 100;
            Progress = 0;
        }
        /// <summary>
        /// Storing the helper runs a search at once, so the list appears as soon as a helper
        /// exists.
        /// </summary>
        void ISearch.SetSearchHelper(clsSearchHelper searchhelper)
        {
            m_SearchHelper = searchhelper;
            SearchItems();
        }

        /// <summary>
        /// Does nothing without a helper, including after Dispose.
        /// </summary>
        public void SearchItems()
        {
            if (m_SearchHelper != null)
                m_SearchHelper.SearchItems();
        }
        public string SearchText
        {
            get { return m_SearchText; }
            set
            {
                if (m_SearchText != value)
                {
                    m_SearchText = value;
                    OnPropertyChanged("SearchText");
                    if (SearchTextChanged != null)
                    {
                        SearchTextChanged(this, new EventArgs());
                    }
                }
            }
        }

        public event EventHandler SearchTextChanged;

        /// <summary>
        /// Expects the parameter to be an element inside a column header. It walks the visual tree
        /// up to the DataGridColumnHeader, then on to the enclosing EnhancedDataGrid, and maps the
        /// header's column name case-sensitively onto enumAddinNodeColumn. An unknown name only
        /// shows a message box.
        /// </summary>
        private void CommandColumnPopup_Action(object parameter)
        {
            try
            {
                PWDebug.TraceIn();
                UIElement control = parameter as UIElement;
                // A parameter that is not a DependencyObject fails this cast, and the exception is
                // shown by the catch below.
                DependencyObject visual = (DependencyObject)parameter;

                while (visual != null && !(visual is DataGridColumnHeader))
                {
                    visual = VisualTreeHelper.GetParent(visual);
                }
                DataGridColumnHeader header = visual as DataGridColumnHeader;

                while (visual != null && !(visual is EnhancedDataGrid))
                {
                    visual = VisualTreeHelper.GetParent(visual);
                }
                EnhancedDataGrid grid = visual as EnhancedDataGrid;
                if (grid != null)
                {
                    string colname = DataGridUtil.GetName(header.Column);

                    enumAddinNodeColumn column;
                    if (!Enum.TryParse(colname, false, out column))
                    {
                        ((QuaneVelNetWPF.App)Application.Current).MessageBox("Internal error colname <" + colname + "> not defined!");
                    }
                    else
                        ShowColumnPopup(control, grid, column);
                }
                PWDebug.TraceOut();
            }
            catch (Exception e)
            {
                PWDebug.ShowException(e);
            }
        }

        #endregion

    }

    /// <summary>
    /// Bindable title, progress and state texts for a progress window, defaulting to QuaneVel and
    /// Status; CloseUI is empty, so this model does not close anything.
    /// </summary>
    public class clsVMProgress : clsVMBaseUI
    {
        #region Felder
        private string m_Title = "QuaneVel";
        private string m_ProgressText = "";
        private string m_StateText = "Status";
        #endregion

        #region Konstruktor
        public clsVMProgress()
        {
        }
        #endregion

        #region Dispose(bool disposing)
        protected override bool Dispose(bool disposing)
        {
            return base.Dispose(disposing);
        }
        #endregion

        #region Methoden
        public override void CloseUI()
        {
        }
        #endregion

        #region Properties
        public string ProgressText
        {
            get { return m_ProgressText; }
            set
            {
                m_ProgressText = value;
                OnPropertyChanged("ProgressText");
            }
        }
        public string StateText
        {
            get { return m_StateText; }
            set
            {
                m_StateText = value;
                OnPropertyChanged("StateText");
            }
        }

        public string Title
        {
            get { return m_Title; }
            set
            {
                m_Title = value;
                OnPropertyChanged("Title");
            }
        }
        #endregion
    }

    /// <summary>
    /// Carries the progress window resources, substituting a new clsProgressWindowResources when
    /// none is given, and whether a cancel button is shown.
    /// </summary>
    public class clsVMProgressInternal : clsVMBaseUI
    {
        #region Konstruktor
        public clsVMProgressInternal(clsProgressWindowResources resources, bool iscancelbuttonvisible)
        {
            if (resources != null) Resources = resources;
            else
                Resources = new clsProgressWindowResources();

            IsCancelButtonVisible = iscancelbuttonvisible;
        }
        #endregion

        #region Dispose(bool disposing)
        protected override bool Dispose(bool disposing)
        {
            return base.Dispose(disposing);
        }
        #endregion

        #region Methoden
        public override void CloseUI()
        {
        }
        #endregion

        #region Properties
        public bool IsCancelButtonVisible { get; private set; }
        public clsProgressWindowResources Resources { get; private set; }
        #endregion
    }

    /// <summary>
    /// Runs the given actions one after another. StartAction must be called once to begin, and each
    /// later start is triggered when the running item reports Done.
    /// </summary>
    public class clsVMAsyncAction : clsVMBaseUI
    {
        #region Felder
        private bool m_Cancel = false;
        private Window m_Wnd;
        private List<QuaneVel.Classes.Data.clsAsyncActionItem> m_AsyncActionList = new List<Classes.Data.clsAsyncActionItem>();
        /// <summary>
        /// Starts at -1 before the first StartAction and passes Count once all actions have run; 3
        /// items end at 3, which leads to CloseUI.
        /// </summary>
        private int m_CurrentActionIndex = -1;
        private string m_MessageText = "";
        #endregion
        #region Konstruktor

        public clsVMAsyncAction(string title, ReadOnlyCollection<IQuaneVelAsyncActionProvider> actionlist, Window wnd)
        {
            Title = title;
            m_Wnd = wnd;

            foreach (var item in actionlist)
            {
                m_AsyncActionList.Add(new Classes.Data.clsAsyncActionItem(item));
            }

            CommandCancel = new clsCommand(CommandCancel_Action);
        }
        #endregion

        #region Properties
        public List<QuaneVel.Classes.Data.clsAsyncActionItem> AsyncActionList { get { return m_AsyncActionList; } }
        public string MessageText
        {
            get { return m_MessageText; }
            private set
            {
                m_MessageText = value;
                OnPropertyChanged("MessageText");
            }
        }
        public ICommand CommandCancel { get; private set; }
        public string Title { get; private set; }
        #endregion

        #region Methoden
        /// <summary>
        /// Re-queues itself onto the GUI thread when called from elsewhere, then sets DialogResult
        /// to true for a normal end and false once cancel was set.
        /// </summary>
        public override void CloseUI()
        {
            if (PWApp.PWPO.GUIThreadInvoker.InvokeRequired)
            {
                PWApp.PWPO.GUIThreadInvoker.BeginInvoke(new Action(() => { CloseUI(); }));
                return;
            }
            m_Wnd.DialogResult = !m_Cancel;
            m_Wnd.Close();
        }

        public void StartAction()
        {
            Classes.Data.clsAsyncActionItem current = null;
            Classes.Data.clsAsyncActionItem lastitem = null;

            // Once cancel is set the index no longer advances, so current stays null and the
            // window closes.
            if (m_Cancel == false)
            {
                // The index is advanced under the list lock, the same lock CommandCancel_Action
                // uses to read the running item.
                lock (m_AsyncActionList)
                {
                    if (m_CurrentActionIndex >= 0 && m_CurrentActionIndex < m_AsyncActionList.Count)
                    {
                        lastitem = m_AsyncActionList[m_CurrentActionIndex];
                    }

                    m_CurrentActionIndex++;

                    if (m_CurrentActionIndex < m_AsyncActionList.Count)
                    {
                        current = m_AsyncActionList[m_CurrentActionIndex];
                    }
                }
            }
            // Handlers move from the finished item to the next one, so only the running item
            // updates MessageText and drives the chain.
            if (lastitem != null)
            {
                lastitem.ActionStateChanged -= ActionItem_ActionStateChanged;
                lastitem.MessageTextChanged -= ActionItem_MessageTextChanged;
            }
            if (current != null)
            {
                MessageText = "";
                current.ActionStateChanged += ActionItem_ActionStateChanged;
                current.MessageTextChanged += ActionItem_MessageTextChanged;

                // An item that fails to start is unhooked and ends the whole run, closing the
                // window with DialogResult true unless cancel was set.
                if (!current.StartAction())
                {
                    current.ActionStateChanged -= ActionItem_ActionStateChanged;
                    current.MessageTextChanged -= ActionItem_MessageTextChanged;
                    current = null;
                }
            }

            if (current == null)
            {
                CloseUI();
            }
        }

        private void ActionItem_MessageTextChanged(object sender, EventArgs e)
        {
            var item = sender as Classes.Data.clsAsyncActionItem;
            if (item != null)
            {
                MessageText = item.MessageText;
            }
        }

        private void ActionItem_ActionStateChanged(object sender, EventArgs e)
        {
            var item = sender as Classes.Data.clsAsyncActionItem;
            if (item != null)
            {
                if (item.ActionState == Classes.Data.enumAsyncActionState.Done)
                {
                    // Re-entering StartAction here chains the next action from within the item's
                    // event, on whatever thread raised it; CloseUI handles the switch to the GUI
                    // thread.
                    StartAction();
                }
            }
        }

        /// <summary>
        /// With an action running, asks for confirmation: No changes nothing, while Yes cancels the
        /// item and sets m_Cancel. With no action running, m_Cancel is set directly. The window
        /// closes only when StartAction next runs and calls CloseUI.
        /// </summary>
        private void CommandCancel_Action(object parameter)
        {
            try
            {
                PWDebug.TraceIn();
                Classes.Data.clsAsyncActionItem current = null;
                bool doclose = true;
                lock (m_AsyncActionList)
                {
                    if (m_CurrentActionIndex >= 0 && m_CurrentActionIndex < m_AsyncActionList.Count)
                    {
                        current = m_AsyncActionList[m_CurrentActionIndex];
                    }
                }

                if (current != null)
                {
                    string question = "Stop \"%s\"? Stopping may cause unpredictable results and damaged projects.".Replace("%s", current.Caption);
                    if (((QuaneVelNetWPF.App)Application.Current).MessageBox(question, QuaneVel.Interfaces.enumMsgBoxButtons.YesNo) == QuaneVel.Interfaces.enumMsgBoxResult.No)
                    {
                        doclose = false;
                    }
                    else
                    {
                        current.CancelAction();
                    }
                }
                if (doclose)
                {
                    m_Cancel = true;
                }
                PWDebug.TraceOut();
            }
            catch (Exception e)
            {
                PWDebug.ShowException(e);
            }
        }
        #endregion

    }
}
