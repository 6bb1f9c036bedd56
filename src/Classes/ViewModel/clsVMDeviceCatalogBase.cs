/*
 * A view model base that fills a grid-bound catalogue list by filtering the application-wide
 * catalogue. It filters by a free search text, by per-column free texts and by per-column value
 * selections, and publishes a progress value and a summary line. A click on a column header climbs
 * the visual tree to find the header and its grid, then opens a context menu built from cached
 * filter options. Each menu action edits the static filter dictionaries and calls SearchItems,
 * which hands the search to the attached search helper; ISearch.SearchItems does the actual
 * filtering and pushes results to the bound collection on the GUI thread. Nothing is searched
 * until InitializeData has run, and a catalogue change event forces a reload.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using QuaneVel.Classes.Data;
using QuaneVel.Interfaces;
using QuaneVelNetWPF;
using PWUtil.WPF.Classes.Action;
using PWUtil.WPF.Classes.Data;
using PWUtil.WPF.Classes.General;
using PWUtil.WPF.Classes.GridControl;
using PWUtil.WPF.Interfaces;
using PWUtil.WPF.Windows;
using PWUtil5;

namespace QuaneVel.Classes.ViewModel
{
    /// <summary>
    /// Derived classes can narrow the set of items searched by overriding GetCatalogueAllList;
    /// everything else in the filter and search flow is shared.
    /// </summary>
    public abstract class clsVMDeviceCatalogBase : clsVMBaseUI, ISearch
    {
        /// <summary>
        /// Section name passed with each key to MainLanguage.GetString for the localized texts of
        /// this view model.
        /// </summary>
        private const string CLNGSECTION = "ctrlDeviceCatalogueBase";

        #region -----  KOMMANDATIONEN  -----

        public ICommand CommandColumnPopup { get; private set; }
        public ICommand CommandNodePopup { get; private set; }
        public ICommand CommandRefreshDeviceCatalogue { get; private set; }

        /// <summary>
        /// The setter is private and ISearch.SearchItems writes the backing field directly, raising
        /// the change once after the full summary is built, so partial concatenations are never
        /// shown.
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

        public ObservableCollection<clsVMCatalogueNodeItem> CatalogueList
        {
            get { return m_CatalogueList; }
        }

        /// <summary>
        /// Visibility changes are announced only when the value moves into or out of zero or below.
        /// Between those points, a screen refresh is forced only once the value has grown more than
        /// 5 past the last checkpoint. For example, with checkpoint 12, a value of 17 does nothing
        /// (17 is not &gt; 17), while 18 refreshes and becomes the new checkpoint.
        /// </summary>
        public float Progress
        {
            get { return m_Progress; }
            set
            {
                if (m_Progress != value)
                {
                    // Status Änderung?
                    bool changed = false;
                    // ProgressVisible depends only on the value being above zero, so it can only
                    // flip when the old or new value is at or below zero, e.g. 0 to 1 shows the
                    // bar and 100 to 0 hides it.
                    if (m_Progress <= 0f || value <= 0f)
                        changed = true;

                    // Wert setzen
                    m_Progress = value;
                    OnPropertyChanged("Progress");

                    // Status Änderung?
                    if (changed)
                    {
                        m_ProgressOld = m_Progress;
                        OnPropertyChanged("ProgressVisible");
                    }
                    else
                    {
                        // update nur bestimmte Schritte
                        if (m_Progress > m_ProgressOld + 5)
                        {
                            m_ProgressOld = m_Progress;

                            // The empty delegate is queued at Background priority, so Invoke
                            // returns only after the dispatcher has handled the higher-priority
                            // work queued before it, such as layout and rendering, which lets the
                            // bar repaint during a long search.
                            App.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new Action(delegate { }));
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Gibt es aktuell Progress-Meldungen oder nicht.
        /// </summary>
        public bool ProgressVisible
        {
            get { return m_Progress > 0; }
        }

        /// <summary>
        /// Raises the change notification on every assignment, even when the same item is set
        /// again.
        /// </summary>
        public clsVMCatalogueNodeItem SelectedItem
        {
            get { return m_SelectedItem; }
            set
            {
                m_SelectedItem = value;
                OnPropertyChanged("SelectedItem");
            }
        }

        private void CommandColumnPopup_Action(object parameter)
        {
            try
            {
                PWDebug.TraceIn();

                // Grid holen
                UIElement element = parameter as UIElement;

                var item = (DependencyObject)parameter;
                while (item != null && !(item is DataGridColumnHeader))
                    item = System.Windows.Media.VisualTreeHelper.GetParent(item);
                DataGridColumnHeader header = item as DataGridColumnHeader;

                // Continues from the header found above, so the grid must be an ancestor of that
                // header.
                while (item != null && !(item is EnhancedDataGrid))
                    item = System.Windows.Media.VisualTreeHelper.GetParent(item);
                EnhancedDataGrid grid = item as EnhancedDataGrid;

                if (grid != null)
                {
                    string colname = DataGridUtil.GetName(header.Column);

                    // Parsing is case-sensitive, so the column's name must equal an
                    // enumCatalogueNodeColumn member name exactly, e.g. "colVendor".
                    if (!Enum.TryParse(colname, false, out enumCatalogueNodeColumn columnindex))
                        ((App)System.Windows.Application.Current).MessageBox("Internal error colname <" + colname + "> not defined!");
                    else
                        ShowColumnPopup(element, grid, columnindex);
                }

                PWDebug.TraceOut();
            }
            catch (Exception ex)
            {
                PWDebug.ShowException(ex);
            }
        }
        private void CommandNodePopup_Action(object parameter)
        {
            try
            {
                PWDebug.TraceIn();

                // Forwards the same parameter to the selected item's own popup command; without a
                // selection the click is ignored.
                if (SelectedItem != null)
                    SelectedItem.CommandPopup.Execute(parameter);

                PWDebug.TraceOut();
            }
            catch (Exception ex)
            {
                PWDebug.ShowException(ex);
            }
        }
        /// <summary>
        /// Subscribed in the constructor. A forced InitializeData rebuilds the cached filter
        /// options from the current catalogue and reruns the search.
        /// </summary>
        private void App_CatalogueChanged(object sender, System.EventArgs e)
        {
            try
            {
                PWDebug.TraceIn();

                // Daten neu laden
                InitializeData(true);

                PWDebug.TraceOut();
            }
            catch (Exception ex)
            {
                PWDebug.ShowException(ex);
            }
        }
        /// <summary>
        /// The scan is started only after the user answers Yes, and it is tagged with a freshly
        /// generated guid.
        /// </summary>
        private void CommandRefreshDeviceCatalogue_Action()
        {
            try
            {
                PWDebug.TraceIn();

                // Frage?
                if (((App)System.Windows.Application.Current).MessageBox(enumItemText.MsgRefreshDeviceCatalogue, enumMsgBoxButtons.YesNo) == enumMsgBoxResult.Yes)
                    // Refresh starten
                    PWApp.PWBOAction.BeginScanDeviceCatalogue(clsGuid.GetGuid());

                PWDebug.TraceOut();
            }
            catch (Exception ex)
            {
                PWDebug.ShowException(ex);
            }
        }

        #endregion

        // Column Popup
        private static Dictionary<enumCatalogueNodeColumn, SortedList<string, clsColumnFilterItem>> m_ColumnFilterItemList = new Dictionary<enumCatalogueNodeColumn, SortedList<string, clsColumnFilterItem>>();
        /// <summary>
        /// Per column, the CompareValues of the options checked in the popup. Like the option cache
        /// above and the free texts below, these dictionaries are static, so every instance of any
        /// derived view model shares and applies the same filters. Clearing the cache in one
        /// instance clears it for all of them.
        /// </summary>
        private static Dictionary<enumCatalogueNodeColumn, List<object>> m_ColumnFilterItemMatchList = new Dictionary<enumCatalogueNodeColumn, List<object>>();
        /// <summary>
        /// Per-column free search text, used only for columns that offer no option list in the
        /// popup.
        /// </summary>
        private static Dictionary<enumCatalogueNodeColumn, string> m_ColumnSearchTextList = new Dictionary<enumCatalogueNodeColumn, string>();

        // Locker
        private object m_LockObject = new object();

        // Message
        private string m_AdditionalInfo = "";

        // Fortschrittsanzeige
        private float m_Progress = 0;
        /// <summary>
        /// Progress value at the last forced refresh, the reference point for the 5-point step in
        /// the Progress setter.
        /// </summary>
        private float m_ProgressOld = 0;

        // Selektierter Eintrag
        private clsVMCatalogueNodeItem m_SelectedItem = null;

        /// <summary>
        /// Set by ReloadCatalogue; until then ISearch.SearchItems returns at once, so an early
        /// helper assignment does no work.
        /// </summary>
        private bool m_InitializeDataCalled = false;

        // Suche
        private clsSearchHelper m_SearchHelper = null;
        /// <summary>
        /// Global free text; each item checks it through MatchSearchText with a null column.
        /// </summary>
        private string m_SearchText = "";

        // Angezeigte Liste
        private ObservableCollection<clsVMCatalogueNodeItem> m_CatalogueList = new ObservableCollection<clsVMCatalogueNodeItem>();

        /// <summary>
        /// Builds a column's option list on first request and caches it, so later catalogue changes
        /// show up only after ReloadCatalogue clears the cache. New options are pre-checked when
        /// their value is already in the active match list, so selections survive a rebuild.
        /// colVisible gets two fixed entries (true and false), and colInstallState gets one entry
        /// per enum value. Protocol, vendor, group, FDT version and type take their distinct values
        /// from the catalogue; any other column gets an empty list. Entries are ordered by their
        /// string key.
        /// </summary>
        private SortedList<string, clsColumnFilterItem> GetFilterList(enumCatalogueNodeColumn columnindex)
        {
            SortedList<string, clsColumnFilterItem> list = null;
            App app = (App)System.Windows.Application.Current;

            // Filter schon vohanden?
            if (m_ColumnFilterItemList.ContainsKey(columnindex))
            {
                list = m_ColumnFilterItemList[columnindex];
            }
            // Ansonsten neu erstellen?
            else
            {
                // The new list is stored in the cache after the switch, so this branch runs once
                // per column until the cache is cleared.
                list = new SortedList<string, PWUtil.WPF.Classes.Data.clsColumnFilterItem>();
                PWUtil.WPF.Classes.Data.clsColumnFilterItem item = null;

                // Ggfs schon aktive Filter holen
                List<object> filterlist = null;
                if (m_ColumnFilterItemMatchList.ContainsKey(columnindex))
                {
                    filterlist = m_ColumnFilterItemMatchList[columnindex];
                }

                switch (columnindex)
                {
                    case enumCatalogueNodeColumn.colVisible:
                        item = new PWUtil.WPF.Classes.Data.clsColumnFilterItem(app.GetString(enumItemText.Selected), true);
                        // CompareValue is the boxed bool given to the constructor; List.Contains
                        // compares with Equals, so a stored true matches a new boxed true.
                        if (filterlist != null && filterlist.Contains(item.CompareValue))
                            item.UseAsFilter = true;
                        list.Add("Selected", item);

                        item = new PWUtil.WPF.Classes.Data.clsColumnFilterItem(app.GetString(enumItemText.NotSelected), false);
                        if (filterlist != null && filterlist.Contains(item.CompareValue))
                            item.UseAsFilter = true;
                        list.Add("Not selected", item);
                        break;

                    case enumCatalogueNodeColumn.colInstallState:
                        foreach (enumCatalogueNodeInstallState installstate in (enumCatalogueNodeInstallState[])(Enum.GetValues(typeof(enumCatalogueNodeInstallState))))
                        {
                            // The display text is looked up through an enumItemText member named
                            // "CatalogueNodeInstallState" plus the state name, with
                            // CatalogueNodeInstallStateNotInstalled passed as the default. The
                            // same text is used as the sort key.
                            string key = app.GetString(ToolFunctions.ParseEnum<enumItemText>("CatalogueNodeInstallState" + installstate.ToString(), enumItemText.CatalogueNodeInstallStateNotInstalled));
                            // The image name is built the same way, as "ImageDtm" plus the state
                            // name.
                            item = new PWUtil.WPF.Classes.Data.clsColumnFilterItem(key, installstate, "ImageDtm" + installstate.ToString());
                            if (filterlist != null && filterlist.Contains(item.CompareValue))
                                item.UseAsFilter = true;
                            list.Add(key, item);
                        }
                        break;

                    default:
                        // Values come from the full application catalogue, not from
                        // GetCatalogueAllList, so a derived class's narrowing does not reduce the
                        // offered options.
                        foreach (clsVMCatalogueNodeItem citem in ((App)System.Windows.Application.Current).CatalogueList)
                        {
                            switch (columnindex)
                            {
                                case enumCatalogueNodeColumn.colProtocol:
                                    // Required and supported protocols feed one shared option set
                                    // keyed by name; ContainsKey skips names already added by this
                                    // or an earlier item.
                                    foreach (PWID.Classes.QuaneVelProtocol protocol in citem.CatalogueNode.RequiredProtocols)
                                    {
                                        if (!list.ContainsKey(protocol.Name))
                                        {
                                            item = new PWUtil.WPF.Classes.Data.clsColumnFilterItem(protocol.Name, null);
                                            // Here the pre-check compares the stored values with
                                            // the plain name string, the same string used as the
                                            // key.
                                            if (filterlist != null && filterlist.Contains(protocol.Name))
                                                item.UseAsFilter = true;
                                            list.Add(protocol.Name, item);
                                        }
                                    }
                                    foreach (PWID.Classes.QuaneVelProtocol protocol in citem.CatalogueNode.SupportedProtocols)
                                    {
                                        if (!list.ContainsKey(protocol.Name))
                                        {
                                            item = new PWUtil.WPF.Classes.Data.clsColumnFilterItem(protocol.Name, null);
                                            if (filterlist != null && filterlist.Contains(protocol.Name))
                                                item.UseAsFilter = true;
                                            list.Add(protocol.Name, item);
                                        }
                                    }
                                    break;
                                case enumCatalogueNodeColumn.colVendor:
                                    if (!list.ContainsKey(citem.Vendor))
                                    {
                                        item = new PWUtil.WPF.Classes.Data.clsColumnFilterItem(citem.Vendor, null);
                                        if (filterlist != null && filterlist.Contains(citem.Vendor))
                                            item.UseAsFilter = true;
                                        list.Add(citem.Vendor, item);
                                    }
                                    break;
                                case enumCatalogueNodeColumn.colGroup:
                                    if (!list.ContainsKey(citem.Group))
                                    {
                                        item = new PWUtil.WPF.Classes.Data.clsColumnFilterItem(citem.Group, null);
                                        if (filterlist != null && filterlist.Contains(citem.Group))
                                            item.UseAsFilter = true;
                                        list.Add(citem.Group, item);
                                    }
                                    break;
                                case enumCatalogueNodeColumn.colFDTVersion:
                                    if (!list.ContainsKey(citem.FDTVersion))
                                    {
                                        item = new PWUtil.WPF.Classes.Data.clsColumnFilterItem(citem.FDTVersion, null);
                                        if (filterlist != null && filterlist.Contains(citem.FDTVersion))
                                            item.UseAsFilter = true;
                                        list.Add(citem.FDTVersion, item);
                                    }
                                    break;
                                case enumCatalogueNodeColumn.colType:
                                    if (!list.ContainsKey(citem.Type))
                                    {
                                        item = new PWUtil.WPF.Classes.Data.clsColumnFilterItem(citem.Type, null);
                                        if (filterlist != null && filterlist.Contains(citem.Type))
                                            item.UseAsFilter = true;
                                        list.Add(citem.Type, item);
                                    }
                                    break;
                            }
                        }
                        break;
                }

                // Liste für späteren Zugriff hinterlegen
                m_ColumnFilterItemList[columnindex] = list;
            }

            return list;
        }

        /// <summary>
        /// Daten initialisieren.
        /// </summary>
        public void InitializeData(bool force = false)
        {
            // The first call always loads; later calls reload only when force is true.
            // ReloadCatalogue sets the marker and drops all cached option lists so the next popup
            // rebuilds them. Active selections in the match list are kept and pre-checked again,
            // and the search then runs through the helper, doing nothing if no helper is attached
            // yet.
            if (force || !m_InitializeDataCalled)
            {
                ReloadCatalogue();
            }
        }

        /// <summary>
        /// Neu laden
        /// </summary>
        protected void ReloadCatalogue()
        {
            // Marker
            m_InitializeDataCalled = true;

            // Filters löschen
            m_ColumnFilterItemList.Clear(); // Optionen neu holen!

            // Such Kriterien prüfen
            SearchItems();
        }

        /// <summary>
        /// Ermittelt die Liste für die Darstellung im Grid.
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        protected virtual List<clsVMCatalogueNodeItem> GetCatalogueAllList(List<clsVMCatalogueNodeItem> list)
        {
            // The default returns the application list unchanged. Its result is both the set
            // searched and the total ("from") count in the summary line.
            return list;
        }

        /// <summary>
        /// Popup für Gridkopf anzeigen.
        /// </summary>
        /// <param name="grid"></param>
        public void ShowColumnPopup(UIElement element, EnhancedDataGrid grid, enumCatalogueNodeColumn columnindex)
        {
            // Builds a new context menu on each call. It holds reset, sort ascending and
            // descending, select/unselect all for colVisible only, and then either one checkable
            // entry per cached option or, when the column has no options, a single free-text
            // entry. The option entries mutate the cached clsColumnFilterItem objects, so their
            // checked state persists until the cache is cleared.
            App app = ((App)System.Windows.Application.Current);
            Action<clsAction> action;

            // Filter der Werte
            SortedList<string, clsColumnFilterItem> list = GetFilterList(columnindex);

            //////////////////////////////////////////////////////////////
            // BUILD COLUMNHEADER CONTEXTMENU
            //////////////////////////////////////////////////////////////
            ContextMenu menu = new ContextMenu();

            // Reset
            action = new Action<clsAction>(delegate(clsAction act)
            {
                // Filter löschen
                if (m_ColumnFilterItemList.ContainsKey(columnindex))
                {
                    // Reset unchecks the cached options, then removes only one kind of
                    // restriction: the value selection if the column has one, otherwise its free
                    // text.
                    foreach (KeyValuePair<string, clsColumnFilterItem> entry in m_ColumnFilterItemList[columnindex])
                    {
                        entry.Value.UseAsFilter = false;
                    }
                }
                // Such Kriterien löschen
                if (m_ColumnFilterItemMatchList.ContainsKey(columnindex))
                {
                    m_ColumnFilterItemMatchList.Remove(columnindex);
                }
                else if (m_ColumnSearchTextList.ContainsKey(columnindex))
                {
                    m_ColumnSearchTextList.Remove(columnindex);
                }

                // Such Kriterien prüfen
                SearchItems();
            });
            menu.Items.Add(new clsAction(app.GetString(enumItemText.ColumnPopupResetFilter), action).GetMenuItem(true));

            // Sortierung
            menu.Items.Add(new Separator());
            action = new Action<clsAction>(delegate(clsAction act)
            {
                // Columns are found by the enum member name; sorting is done by the grid and does
                // not touch the filter state.
                DataGridColumn column = grid.GetColumn(columnindex.ToString());
                if (column != null)
                    grid.SetSort(column, ListSortDirection.Ascending);
            });
            menu.Items.Add(new clsAction(app.GetString(enumItemText.ColumnPopupAscending), action).GetMenuItem(true));

            action = new Action<clsAction>(delegate(clsAction act)
            {
                DataGridColumn column = grid.GetColumn(columnindex.ToString());
                if (column != null)
                    grid.SetSort(column, ListSortDirection.Descending);
            });
            menu.Items.Add(new clsAction(app.GetString(enumItemText.ColumnPopupDescending), action).GetMenuItem(true));

            // Auswahl bei der Auswahl über alle anzeigen
            if (columnindex == enumCatalogueNodeColumn.colVisible)
            {
                menu.Items.Add(new Separator());
                action = new Action<clsAction>(delegate(clsAction act)
                {
                    // Only the items currently shown in m_CatalogueList are changed; items hidden
                    // by filters keep their checked state.
                    foreach (clsVMCatalogueNodeItem item in this.m_CatalogueList)
                    {
                        item.IsChecked = true;
                    }
                });
                menu.Items.Add(new clsAction(app.GetString(enumItemText.ColumnPopupSelectAll), action).GetMenuItem(true));

                action = new Action<clsAction>(delegate(clsAction act)
                {
                    foreach (clsVMCatalogueNodeItem item in this.m_CatalogueList)
                    {
                        item.IsChecked = false;
                    }
                });
                menu.Items.Add(new clsAction(app.GetString(enumItemText.ColumnPopupUnselectAll), action).GetMenuItem(true));
            }

            // Filter Text anzeigen?
            menu.Items.Add(new Separator());
            // A non-empty option list gives value toggles; an empty list (any column not handled
            // in GetFilterList, or an empty catalogue) falls back to free-text entry.
            if (list != null && list.Count > 0)
            {
                foreach (KeyValuePair<string, clsColumnFilterItem> pair in list)
                {
                    // Each action captures its own pair, since a foreach variable is fresh per
                    // iteration, so every menu entry toggles its own option.
                    action = new Action<clsAction>(delegate(clsAction act)
                    {
                        // Filter umschalten
                        pair.Value.UseAsFilter = !pair.Value.UseAsFilter;

                        // Prüfen ob Liste angepasst werden muss
                        List<object> valuelist = new List<object>();
                        // The column's match list is rebuilt from every checked option in key
                        // order. For example, with vendor options A, B and C, checking A and then
                        // C stores the values of A and C. If nothing is left checked, the column
                        // entry is removed so it no longer restricts the search.
                        foreach (KeyValuePair<string, clsColumnFilterItem> item in list)
                        {
                            if (item.Value.UseAsFilter)
                                valuelist.Add(item.Value.CompareValue);
                        }
                        if (valuelist.Count > 0)
                        {
                            m_ColumnFilterItemMatchList[columnindex] = valuelist;
                        }
                        else
                        {
                            // Ggfs vohandenen Eintrag loeschen
                            if (m_ColumnFilterItemMatchList.ContainsKey(columnindex))
                                m_ColumnFilterItemMatchList.Remove(columnindex);
                        }

                        // Suchkriterien prüfen!
                        SearchItems();
                    });
                    MenuItem menuitem = new clsAction(pair.Value.Value, pair.Value.Value, pair.Value.ImageName, action, true).GetMenuItem(true);

                    // The check mark reflects the state when the menu is built; since the menu is
                    // rebuilt on every opening, it stays current.
                    menuitem.IsChecked = pair.Value.UseAsFilter;
                    menu.Items.Add(menuitem);
                }
            }
            else
            {
                // Freitext-Eingabe
                action = new Action<clsAction>(delegate(clsAction act)
                {
                    // The current text is preloaded and passed by ref to the dialog. On confirm, a
                    // non-empty text is stored and an empty one removes the column's entry; on
                    // cancel nothing changes and no search runs.
                    string searchtext = "";
                    if (m_ColumnSearchTextList.ContainsKey(columnindex))
                    {
                        searchtext = m_ColumnSearchTextList[columnindex];
                    }

                    // Frage nach Freitext
                    string message = app.MainLanguage.GetString(CLNGSECTION, columnindex.ToString(), columnindex.GetDescription());
                    // The prompt is looked up in the language section under the column's enum
                    // name, with the column's enum description also passed to the lookup.
                    if (wndGetSearchText.FactoryShowDialog(Window.GetWindow(element), message, ref searchtext))
                    {
                        if (searchtext != "")
                        {
                            m_ColumnSearchTextList[columnindex] = searchtext;
                        }
                        else if (m_ColumnSearchTextList.ContainsKey(columnindex))
                        {
                            m_ColumnSearchTextList.Remove(columnindex);
                        }

                        // Suchkriterien prüfen!
                        SearchItems();
                    }
                });
                menu.Items.Add(new clsAction(app.GetString(enumItemText.ColumnPopupSetSearchFilter), action).GetMenuItem(true));
            }

            // menu anzeigen
            menu.PlacementTarget = element;
            // Opening is anchored to the element that raised the command, so the menu appears at
            // the clicked header.
            menu.IsOpen = true;
        }

        #region ISearch Members

        /// <summary>
        /// Always reports true to the search helper.
        /// </summary>
        public bool IsSorted
        {
            get { return true; }
        }

        #region SearchHelper functions
        /// <summary>
        /// SearchHelper zuweisen.
        /// </summary>
        /// <param name="searchhelper"></param>
        void ISearch.SetSearchHelper(clsSearchHelper searchhelper)
        {
            // Attaching the helper triggers a search at once, which is ignored until data has been
            // initialized.
            m_SearchHelper = searchhelper;

            // Auszuführende Aktion
            SearchItems();
        }
        /// <summary>
        /// Runs the actual filtering. An item is kept only if it passes the global text, then every
        /// per-column free text, then every per-column value filter; the first failure stops its
        /// checks. In a background search the cancel flag is read before each item. A cancelled
        /// search skips updating the list and summary, but progress is still reset. At the end the
        /// selection is cleared, the found list is handed to the GUI thread, and progress goes to
        /// 100 and then to 0, which hides the bar.
        /// </summary>
        void ISearch.SearchItems(bool backgroundsearch, clsSearchHelper searchhelper)
        {
            if (!this.m_InitializeDataCalled)
                return;

            Progress = 1;

            bool searchcancled = false;

            // Progress was just set to 1, so the loop's range starts at 11 and spans the remaining
            // 89 points.
            int percentstartvalue = (int)Progress + 10;
            float percentupdate = 100 - percentstartvalue;

            int percentvalue = 0;
            List<clsVMCatalogueNodeItem> foundlist = new List<clsVMCatalogueNodeItem>();
            List<clsVMCatalogueNodeItem> itemlist = GetCatalogueAllList(((App)System.Windows.Application.Current).CatalogueList);
            foreach (clsVMCatalogueNodeItem item in itemlist)
            {
                // Hintergrundsuche abbrechen?
                if (backgroundsearch)
                {
                    // Reads the flag from the helper passed in, not from m_SearchHelper, so that
                    // argument must be set whenever backgroundsearch is true.
                    searchcancled = searchhelper.BackgroundSearchCancled;
                    if (searchcancled)
                        break;
                }

                // Prozentwert
                percentvalue++;
                // Example: with 200 items, after item 100 this gives 11 + (int)(0.5 * 89) = 11 +
                // 44 = 55.
                int percent = percentstartvalue + (int)(((float)percentvalue / (float)itemlist.Count) * percentupdate);
                // Progress only moves up within the loop; the drop to zero happens after it.
                if (percent > Progress)
                    Progress = percent;

                // Fixwerte prüfen
                bool match = true;

                // Freitext
                if (!string.IsNullOrEmpty(m_SearchText))
                {
                    // A null column asks the item to match the text against the whole item rather
                    // than a single column.
                    match = item.MatchSearchText(null, m_SearchText);
                }

                // Spalten normale Suche?
                if (match)
                {
                    // The per-column dictionaries are static, so free texts set from another
                    // instance restrict this search as well.
                    foreach (KeyValuePair<enumCatalogueNodeColumn, string> pair in m_ColumnSearchTextList)
                    {
                        match = item.MatchSearchText(pair.Key, pair.Value);

                        // Ein nicht passender Suchtext?
                        if (!match)
                            break;
                    }
                }

                // Spalten-Auswahl-Filter
                if (match)
                {
                    foreach (KeyValuePair<enumCatalogueNodeColumn, List<object>> pair in m_ColumnFilterItemMatchList)
                    {
                        match = item.MatchColumn(pair.Key, pair.Value);

                        // Ein nicht passender Filter?
                        if (!match)
                            break;
                    }
                }

                // Wenn treffer, dann in die Liste
                if (match)
                    foundlist.Add(item);
            }

            // Info zum Suchergebnis erstellen
            if (!searchcancled)
            {
                // Info neu erstellen?
                if (itemlist.Count == 0)
                {
                    // Depends only on the searched list being empty, regardless of any active
                    // filter.
                    m_AdditionalInfo = ((App)System.Windows.Application.Current).MainLanguage.GetString(CLNGSECTION, "SearchNothingFound", "No DTMs available.");
                }
                else if (string.IsNullOrEmpty(m_SearchText) && m_ColumnFilterItemMatchList.Count == 0 && m_ColumnSearchTextList.Count == 0)
                {
                    // With no restriction active, every item passes, so the found count equals the
                    // total.
                    m_AdditionalInfo = ((App)System.Windows.Application.Current).MainLanguage.GetString(CLNGSECTION, "SearchItemsFound", "%s1 DTMs available.", foundlist.Count.ToString());
                }
                else
                {
                    // Suchtext anfügen!
                    m_AdditionalInfo = "";

                    // Einschränkung des Filters
                    if (!string.IsNullOrEmpty(m_SearchText))
                    {
                        // The first segment gets a leading space and later ones "; ". With the
                        // fallback texts, search text "abc" and a vendor selection of A and B give
                        // " searchtext <abc> ; Vendor <A, B>".
                        m_AdditionalInfo += (m_AdditionalInfo != "" ? "; " : " ") + ((App)System.Windows.Application.Current).MainLanguage.GetString(CLNGSECTION, "SearchText", "searchtext <%s1>", m_SearchText) + " ";
                    }

                    // Einschränkung der Spaltenauswahl
                    foreach (KeyValuePair<enumCatalogueNodeColumn, List<object>> pair in m_ColumnFilterItemMatchList)
                    {
                        string res = "";
                        foreach (object item in pair.Value)
                        {
                            // Null values appear as empty entries between the commas.
                            res += (res != "" ? ", " : "") + (item != null ? item.ToString() : null);
                        }
                        // Columns without a case below, such as colVisible, show only the
                        // bracketed values, e.g. "<True>".
                        if (res != "")
                        {
                            res = "<" + res + ">";

                            // Spaltenname anhängen!
                            switch (pair.Key)
                            {
                                case enumCatalogueNodeColumn.colVendor:
                                    res = "Vendor " + res;
                                    break;
                                case enumCatalogueNodeColumn.colGroup:
                                    res = "Group " + res;
                                    break;
                                case enumCatalogueNodeColumn.colFDTVersion:
                                    res = "FDT version " + res;
                                    break;
                                case enumCatalogueNodeColumn.colProtocol:
                                    res = "Protocol " + res;
                                    break;
                                case enumCatalogueNodeColumn.colType:
                                    res = "Type " + res;
                                    break;
                                case enumCatalogueNodeColumn.colInstallState:
                                    res = "Install state " + res;
                                    break;
                            }
                        }

                        m_AdditionalInfo += (m_AdditionalInfo != "" ? "; " : " ") + res;
                    }

                    // Einschränkung des Texts
                    foreach (KeyValuePair<enumCatalogueNodeColumn, string> pair in m_ColumnSearchTextList)
                    {
                        // Per-column free texts are labeled with the column's enum description,
                        // e.g. "<description> <text>".
                        m_AdditionalInfo += (m_AdditionalInfo != "" ? "; " : " ") + pair.Key.GetDescription() + " <" + pair.Value + ">";
                    }

                    // Hinweis
                    m_AdditionalInfo = ((App)System.Windows.Application.Current).MainLanguage.GetString(CLNGSECTION, "SearchSummary", "%s1 from %s2 compatible DTMs for %s3 available.", foundlist.Count.ToString(), itemlist.Count.ToString(), m_AdditionalInfo);
                }

                // Liste aktualisieren
                SelectedItem = null;
                ((App)System.Windows.Application.Current).GuiThreadBeginInvoke(new Action<List<clsVMCatalogueNodeItem>>(RefreshList), foundlist);

                // Anzeige
                OnPropertyChanged("AdditionalInfo");
            }

            // Auswertung beendet. 
            Progress = 100;

            // Fortschrittsanzeige löschen
            Progress = 0;
        }

        /// <summary>
        /// Runs on the GUI thread via GuiThreadBeginInvoke and replaces the bound contents item by
        /// item, each Add raising its own collection change.
        /// </summary>
        private void RefreshList(List<clsVMCatalogueNodeItem> list)
        {
            lock (m_CatalogueList)
            {
                m_CatalogueList.Clear();
                foreach (clsVMCatalogueNodeItem item in list)
                {
                    m_CatalogueList.Add(item);
                }
            }
        }
        #endregion SearchHelper functions

        /// <summary>
        /// Diese Funktion wird aufgerufen, wenn eine Suche durchgeführt wurde.
        /// </summary>
        public void SearchItems()
        {
            // Without an attached helper, filter changes are stored but the list is not refreshed
            // until a helper is set.
            if (m_SearchHelper != null)
            {
                m_SearchHelper.SearchItems();
            }
        }

        /// <summary>
        /// Suchtext
        /// </summary>
        public string SearchText
        {
            get
            {
                return m_SearchText;
            }
            set
            {
                // The event fires only on a real change; the setter does not run the search
                // itself.
                if (m_SearchText != value)
                {
                    m_SearchText = value;
                    OnPropertyChanged("SearchText");
                    SearchTextChanged?.Invoke(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Ereignis wird aufgerufen, wenn der Suchtext geändert wird.
        /// </summary>
        public event EventHandler SearchTextChanged;

        bool ISearch.IsResetAllButtonVisible
        {
            get { return true; }
        }
        /// <summary>
        /// Unchecks the options in every cached column list and empties both static filter
        /// dictionaries, which affects all instances. It then clears the free text, which raises
        /// SearchTextChanged only if the text was non-empty. No search is started here directly.
        /// </summary>
        void ISearch.ResetAllFilters()
        {
            // Filter löschen
            foreach (KeyValuePair<enumCatalogueNodeColumn, SortedList<string, clsColumnFilterItem>> pair in m_ColumnFilterItemList)
            {
                foreach (KeyValuePair<string, clsColumnFilterItem> entry in pair.Value)
                {
                    entry.Value.UseAsFilter = false;
                }
            }
            // Such Kriterien löschen
            m_ColumnFilterItemMatchList.Clear();
            m_ColumnSearchTextList.Clear();

            // Freitext löschen
            SearchText = "";
        }

        #endregion  // ISearch

        /// <summary>
        /// Unsubscribing removes the application's reference to this instance through the event.
        /// The helper reference is dropped on both paths, while the static filters stay in place
        /// for the next instance.
        /// </summary>
        protected override bool Dispose(bool disposing)
        {
            if (disposing)
            {
                // Event deregistrieren
                ((App)App.Current).CatalogueChanged -= App_CatalogueChanged;

                // Liste leeren!
                m_CatalogueList.Clear();
            }

            m_SearchHelper = null;

            return base.Dispose(disposing);
        }

        #region Constructor

        /// <summary>
        /// Subscribes to the application-wide catalogue event; that subscription is removed only by
        /// Dispose(true).
        /// </summary>
        public clsVMDeviceCatalogBase() : base()
        {
            // Commands
            CommandColumnPopup = new clsCommand(CommandColumnPopup_Action);
            CommandNodePopup = new clsCommand(CommandNodePopup_Action);
            CommandRefreshDeviceCatalogue = new clsCommand(CommandRefreshDeviceCatalogue_Action);

            // Event registrieren
            ((App)App.Current).CatalogueChanged += App_CatalogueChanged;
        }
        #endregion
    }
}
