/*
 * Lists the application's open windows, either all of them or those filtered for one project node,
 * as window list item wrappers. While open, it follows the application's window collection and
 * rebuilds its list whenever a window is removed, closing itself when none remain. Closing
 * restores the project node selection that was stored when the filter was set. The view control is
 * created lazily on first access to UI.
 */
using PWID.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using System.Windows;

namespace QuaneVel.Classes.ViewModel
{
    public class clsVMWindowListUI : ViewModel.clsVMBaseUI
    {
        private const string CLNGSECTION = "ctrlWindowListUI";
        private const string CDEF_CAPTION = "Window list";
        /// <summary>
        /// A fixed key, unlike tool windows, whose key is built from source, UI type and type info.
        /// </summary>
        public const string CUIHASHKEY = "WINDOWLIST";
        private string m_Caption = CDEF_CAPTION;
        private IQuaneVelProjectNode m_SelectedNode = null;
        public clsVMWindowListUI() : base()
        {
            (Application.Current as QuaneVelNetWPF.App).WindowList.CollectionChanged += WindowList_CollectionChanged;
            // Starts with the unfiltered list of every open window.
            this.SetSelectedProjectNodeFilter(null);
        }

        public override string Caption
        {
            get
            {
                return m_Caption;
            }
        }
        public override bool CloseButtonVisible
        {
            get
            {
                return true;
            }
        }
        public override string Hashkey
        {
            get
            {
                return CUIHASHKEY;
            }
        }
        public ObservableCollection<clsVMWindowListItem> WindowList { get; private set; }
        public override QuaneVel.Controls.ctrlBaseUIWpf UI
        {
            get
            {
                if (base.UI == null)
                {
                    // The control is created on first access and reused afterwards.
                    this.SetUI(new QuaneVel.Controls.ctrlWindowListUI(this));
                }
                return base.UI;
            }
        }
        /// <summary>
        /// A list that another view replaces is not shown again, so it stops following the open
        /// windows (it would otherwise close itself and reset the selection later).
        /// </summary>
        public override void PrepareCloseUI()
        {
            base.PrepareCloseUI();
            (Application.Current as QuaneVelNetWPF.App).WindowList.CollectionChanged -= WindowList_CollectionChanged;
        }
        public override void CloseUI()
        {
            base.CloseUI();
            (Application.Current as QuaneVelNetWPF.App).WindowList.CollectionChanged -= WindowList_CollectionChanged;
            //Reset currently selected node of applictaion to node that was selected before opening the window list UI
            Classes.Helper.clsQuaneVelHelpers.SetSelectedProjectNode(this.m_SelectedNode);
        }
        public override void SetLanguage(PWUtil.Language.Classes.Language language)
        {
            base.SetLanguage(language);
            // Falls back to "Window list" when the language has no entry.
            m_Caption = language.GetString(CLNGSECTION, CLNGSECTION, CDEF_CAPTION);
            this.OnPropertyChanged("Caption");
        }
        public void SetSelectedProjectNodeFilter(IQuaneVelProjectNode selectednode)
        {
            m_SelectedNode = selectednode;
            // A null node shows every open window; otherwise the application filters the list for
            // that node.
            ObservableCollection<clsVMBaseUI> uilist = null;
            if (m_SelectedNode == null)
            {
                uilist = (Application.Current as QuaneVelNetWPF.App).WindowList;
            }
            else
            {
                uilist = (Application.Current as QuaneVelNetWPF.App).GetFilteredWindowList(m_SelectedNode, true);
            }
            // A new collection replaces the old one on every call, so the change must be raised
            // for WindowList itself.
            var lst = new ObservableCollection<clsVMWindowListItem>();
            foreach (var item in uilist)
            {
                lst.Add(new ViewModel.clsVMWindowListItem(item));
            }
            WindowList = lst;
            this.OnPropertyChanged("WindowList");
        }
        private void WindowList_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Only removals rebuild the list; windows opened while the list is shown are not
            // added.
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
            {
                this.SetSelectedProjectNodeFilter(this.m_SelectedNode);
                if (this.WindowList.Count == 0)
                {
                    //Close window if last UI was closed
                    this.CloseUI();
                }
            }
        }
    }
}
