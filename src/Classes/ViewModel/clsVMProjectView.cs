using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PWID.Enumerations;
using PWID.EventArgs;
using PWID.Interfaces;
using PWUtil.WPF.Classes.Action;
using PWUtil.WPF.Classes.General;
using PWUtil5;
using QuaneVel.Classes.Data;
using QuaneVel.Classes.Helper;
using QuaneVelNetWPF;

namespace QuaneVel.Classes.ViewModel
{
    /// <summary>
    /// The project tree as a flat list of rows in tree order (every node, collapsed or not), rebuilt
    /// when the project changes and sorted within each parent by the project-view sort setting. It
    /// also holds the view modes (reduced, advanced, select mode) and the device popup commands.
    /// </summary>
    public class clsVMProjectView : clsViewModelBase
    {
        private ObservableCollection<clsVMNodeItem> m_NodeList = new ObservableCollection<clsVMNodeItem>();
        private clsVMNodeItem m_SelectedItem;
        private bool m_AdvancedView;
        private bool m_ReducedView;
        private bool m_IsSelectModeActive;

        public clsVMProjectView()
        {
            CommandShowDefaultUI = new clsCommand(CommandShowDefaultUI_Action);
            CommandShowDevicePopup = new clsCommand(CommandShowDevicePopup_Action);
            PWApp.PWBO.Project.CollectionChangeEvent += Project_CollectionChangeEvent;
            PWApp.ProjectViewSortChanged += PWApp_ProjectViewSortChanged;
            UpdateNodeList();
        }

        #region Properties
        public bool AdvancedView
        {
            get { return m_AdvancedView; }
            set
            {
                m_AdvancedView = value;
                OnPropertyChanged("AdvancedView");
            }
        }

        public ICommand CommandShowDefaultUI { get; private set; }

        public ICommand CommandShowDevicePopup { get; private set; }

        /// <summary>
        /// Switching the select mode on or off clears all check marks.
        /// </summary>
        public bool IsSelectModeActive
        {
            get { return m_IsSelectModeActive; }
            set
            {
                if (m_IsSelectModeActive != value)
                {
                    m_IsSelectModeActive = value;
                    foreach (clsVMNodeItem item in m_NodeList)
                    {
                        item.IsChecked = false;
                    }
                    OnPropertyChanged("IsSelectModeActive");
                }
            }
        }

        public ObservableCollection<clsVMNodeItem> NodeList
        {
            get { return m_NodeList; }
        }

        public bool ReducedView
        {
            get { return m_ReducedView; }
            set
            {
                m_ReducedView = value;
                OnPropertyChanged("ReducedView");
            }
        }

        /// <summary>
        /// The row whose IsSelected is set, or null.
        /// </summary>
        public clsVMNodeItem SelectedItem
        {
            get { return m_SelectedItem; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Expands every row above the item, so that it is shown.
        /// </summary>
        public void ExpandParents(clsVMNodeItem item)
        {
            for (clsVMNodeItem parent = item.Parent; parent != null; parent = parent.Parent)
            {
                parent.IsExpanded = true;
            }
        }

        public clsVMNodeItem GetItemByProjectnodeId(string id)
        {
            return m_NodeList.FirstOrDefault(item => item.ProjectNode.Id == id);
        }

        /// <summary>
        /// Menu of the select mode: the number of checked devices, the use cases for them, and
        /// checking or unchecking all rows. The use cases follow the roles of the device menu, and
        /// the device functions are left out while a diagnosis runs.
        /// </summary>
        public ContextMenu GetMultiSelectMenu()
        {
            App app = (App)Application.Current;
            ContextMenu menu = new ContextMenu();
            List<IQuaneVelProjectNode> nodelist = m_NodeList.Where(item => item.IsChecked).Select(item => item.ProjectNode).ToList();
            bool deviceactions = (nodelist.Count > 0) && !PWApp.PWBO.Diagnosis.Active;

            MenuItem info = new MenuItem();
            info.IsEnabled = false;
            if (nodelist.Count == 0)
            {
                info.Header = app.GetString(enumItemText.MultiSelectNoDevicesSelected);
            }
            else
            {
                info.Header = app.GetString(enumItemText.MultiSelectNumberOfSelectedDevices, nodelist.Count.ToString(), m_NodeList.Count.ToString());
            }
            menu.Items.Add(info);
            menu.Items.Add(new Separator());

            AddMenuAction(menu, enumItemText.MultiSelectRemoveDevices, (nodelist.Count > 0) && PWApp.UserRoleFlag(QuaneVelEnumUserRole.UserRoleService), a => modUseCase.DeleteDeviceList(nodelist));
            AddMenuAction(menu, enumItemText.MultiSelectConnectDevices, deviceactions, a => modUseCase.ConnectDeviceList(PWApp.PWPO, nodelist));
            AddMenuAction(menu, enumItemText.MultiSelectDisconnectDevices, deviceactions, a => modUseCase.DisconnectDeviceList(PWApp.PWPO, nodelist));
            AddMenuAction(menu, enumItemText.MultiSelectUploadDevices, deviceactions && PWApp.UserRoleFlag(QuaneVelEnumUserRole.UserRoleNormal), a => modUseCase.UploadDeviceList(nodelist));
            AddMenuAction(menu, enumItemText.MultiSelectDownloadDevices, deviceactions && PWApp.UserRoleFlag(QuaneVelEnumUserRole.UserRoleMaintain), a => modUseCase.DownloadDeviceList(nodelist));
            menu.Items.Add(new Separator());
            AddMenuAction(menu, enumItemText.MultiSelectSelectAll, m_NodeList.Count > 0, a => SetAllChecked(true));
            AddMenuAction(menu, enumItemText.MultiSelectUnselectAll, nodelist.Count > 0, a => SetAllChecked(false));
            return menu;
        }

        internal void SetItemSelected(clsVMNodeItem item, bool selected)
        {
            if (selected)
            {
                m_SelectedItem = item;
            }
            else if (m_SelectedItem == item)
            {
                m_SelectedItem = null;
            }
            OnPropertyChanged("SelectedItem");
        }

        /// <summary>
        /// Announces the values of every row again, after the project changed or a row was
        /// expanded or collapsed (which shows or hides the rows below it).
        /// </summary>
        internal void RefreshItems()
        {
            foreach (clsVMNodeItem item in m_NodeList)
            {
                item.Refresh();
            }
        }

        private void AddMenuAction(ContextMenu menu, enumItemText text, bool enabled, Action<clsAction> callback)
        {
            clsAction action = new clsAction(((App)Application.Current).GetString(text), callback);
            action.EnabledFlag = enabled;
            menu.Items.Add(action.GetMenuItem(true));
        }

        /// <summary>
        /// Appends the node and, below it, its children sorted by the current sort setting.
        /// Existing rows of the same node are reused, so expansion, check marks and selection stay.
        /// </summary>
        private void AddNodes(IEnumerable<IQuaneVelProjectNode> nodes, int level, clsVMNodeItem parent, Dictionary<IQuaneVelProjectNode, clsVMNodeItem> olditems, List<clsVMNodeItem> newlist)
        {
            foreach (IQuaneVelProjectNode node in nodes.OrderBy(GetSortKey, StringComparer.CurrentCultureIgnoreCase))
            {
                clsVMNodeItem item;
                if (olditems.TryGetValue(node, out item))
                {
                    item.Level = level;
                    item.Parent = parent;
                }
                else
                {
                    item = new clsVMNodeItem(this, node, level, parent);
                }
                newlist.Add(item);
                AddNodes(node.Children, level + 1, item, olditems, newlist);
            }
        }

        private string GetSortKey(IQuaneVelProjectNode node)
        {
            string ret;
            switch (PWApp.ProgramParameterProjectViewSort)
            {
                case QuaneVelEnumProjectViewSort.ProjectViewSort_Address:
                    ret = node.Address;
                    break;
                case QuaneVelEnumProjectViewSort.ProjectViewSort_Channel:
                    ret = node.Channel;
                    break;
                case QuaneVelEnumProjectViewSort.ProjectViewSort_DeviceName:
                    ret = (node.CatalogueObject != null) ? node.CatalogueObject.Name : "";
                    break;
                default:
                    ret = node.Tagname;
                    break;
            }
            return ret ?? "";
        }

        private void SetAllChecked(bool ischecked)
        {
            foreach (clsVMNodeItem item in m_NodeList)
            {
                item.IsChecked = ischecked;
            }
        }

        /// <summary>
        /// Reads the project again. The top rows are the nodes that are no other node's child, so
        /// it does not matter whether the project lists all nodes or only the top ones. The list is
        /// changed in place (insert, move, remove), so the grid keeps its selection.
        /// </summary>
        private void UpdateNodeList()
        {
            if (PWApp.PWPO.GUIThreadInvoker.InvokeRequired)
            {
                PWApp.PWPO.GUIThreadInvoker.BeginInvoke(new Action(UpdateNodeList));
                return;
            }
            ReadOnlyCollection<IQuaneVelProjectNode> collection = PWApp.PWBO.Project.Collection;
            HashSet<IQuaneVelProjectNode> children = new HashSet<IQuaneVelProjectNode>(collection.SelectMany(node => node.Children));
            Dictionary<IQuaneVelProjectNode, clsVMNodeItem> olditems = m_NodeList.ToDictionary(item => item.ProjectNode);
            List<clsVMNodeItem> newlist = new List<clsVMNodeItem>();
            AddNodes(collection.Where(node => !children.Contains(node)), 0, null, olditems, newlist);

            for (int i = 0; i < newlist.Count; i++)
            {
                int oldindex = m_NodeList.IndexOf(newlist[i]);
                if (oldindex < 0)
                {
                    m_NodeList.Insert(i, newlist[i]);
                }
                else if (oldindex != i)
                {
                    m_NodeList.Move(oldindex, i);
                }
            }
            while (m_NodeList.Count > newlist.Count)
            {
                clsVMNodeItem removed = m_NodeList[m_NodeList.Count - 1];
                m_NodeList.RemoveAt(m_NodeList.Count - 1);
                if (removed == m_SelectedItem)
                {
                    SetItemSelected(removed, false);
                }
            }
            RefreshItems();
        }
        #endregion

        #region Command / Event handling
        private void CommandShowDefaultUI_Action(object parameter)
        {
            try
            {
                PWDebug.TraceIn();
                clsVMNodeItem item = parameter as clsVMNodeItem;
                clsVMMainCntQuaneVel maincnt = ((App)Application.Current).VMMainWnd.MainContent.ViewModel as clsVMMainCntQuaneVel;
                if (item != null && maincnt != null)
                {
                    maincnt.ShowDefaultUI(item);
                }
                PWDebug.TraceOut();
            }
            catch (Exception ex)
            {
                PWDebug.ShowException(ex);
            }
        }

        /// <summary>
        /// The parameter is the row (Enter key) or an element of a row (its popup button), where
        /// the menu then opens; without a row the project menu opens.
        /// </summary>
        private void CommandShowDevicePopup_Action(object parameter)
        {
            try
            {
                PWDebug.TraceIn();
                clsVMNodeItem item = parameter as clsVMNodeItem;
                FrameworkElement element = parameter as FrameworkElement;
                if (item == null && element != null)
                {
                    item = element.DataContext as clsVMNodeItem;
                }
                ContextMenu menu = clsDeviceMenuHelper.GetDeviceMenu(this, (item != null) ? item.ProjectNode : null);
                if (element != null)
                {
                    menu.PlacementTarget = element;
                }
                menu.IsOpen = true;
                PWDebug.TraceOut();
            }
            catch (Exception ex)
            {
                PWDebug.ShowException(ex);
            }
        }

        private void Project_CollectionChangeEvent(object sender, QuaneVelEventBaseArgs e)
        {
            UpdateNodeList();
        }

        private void PWApp_ProjectViewSortChanged(object sender, EventArgs e)
        {
            UpdateNodeList();
        }
        #endregion
    }
}
