/*
 * Drives the header bar above a tool window, combining the current node's caption with the caption
 * and actions of the UI view model that the window shows. SetUIViewModel copies that model's
 * actions into the header's own list for the action menu and raises change notifications for the
 * bound properties. The close command forwards to the model's CloseUI. The advanced view flag is
 * stored in the registry per type name and only takes effect while a node item is set.
 */
using QuaneVel.Classes.Data;
using PWID.Interfaces;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace QuaneVel.Classes.ViewModel
{
    public class clsVMWindowHeader : clsViewModelBase
    {
        private bool m_AdvancedView = true;
        private clsVMNodeItem m_NodeItem = null;
        private ObservableCollection<PWUtil.WPF.Classes.Action.clsAction> m_ActionList = new ObservableCollection<PWUtil.WPF.Classes.Action.clsAction>();
        private clsVMBaseUI m_UIViewModel = null;
        private PWUtil.WPF.Classes.General.clsCommand m_CommandToggleAdvancedView = null;
        private PWUtil.WPF.Classes.General.clsCommand m_CommandClose;
        public clsVMWindowHeader()
        {
            this.m_CommandToggleAdvancedView = new PWUtil.WPF.Classes.General.clsCommand(CommandToggleAdvancedView_Action);
            this.CommandActionMenu = new PWUtil.WPF.Classes.General.clsCommand(CommandActionMenu_Action);
            this.m_CommandClose = new PWUtil.WPF.Classes.General.clsCommand(CommandClose_Action);
            if ((QuaneVelNetWPF.App.InDesignMode) == false)
            {
                // Reads the setting from a registry value named after this type. Any value other
                // than "YES" in any case turns the flag off, and a missing value defaults to
                // "YES".
                m_AdvancedView = (PWUtil5.clsRegistry.GetRegValueString(PWApp.PWPO.SystemInformation.KeySettings, this.GetType().Name, "", "AdvancedView", "YES").ToUpper() == "YES");
            }
            else
            {
                m_AdvancedView = true;
            }
        }
        public void SetUIViewModel(clsVMBaseUI viewmodel)
        {
            // Copies the items as they are now; the header's list does not follow later changes to
            // the view model's list.
            this.m_ActionList.Clear();
            if ((viewmodel != null) && viewmodel.ActionList != null)
            {
                foreach (var item in viewmodel.ActionList)
                {
                    this.m_ActionList.Add(item);
                }
            }
            this.m_UIViewModel = viewmodel;
            this.OnPropertyChanged("ActionList");
            this.OnPropertyChanged("Caption");
            this.OnPropertyChanged("CloseButtonVisible");
        }
        public override void SetLanguage(PWUtil.Language.Classes.Language language)
        {
            // Raises Caption again because the UI caption can depend on the language.
            base.SetLanguage(language);
            this.OnPropertyChanged("Caption");
        }

        public ObservableCollection<PWUtil.WPF.Classes.Action.clsAction> ActionList
        {
            get
            {
                return m_ActionList;
            }
        }
        public bool AdvancedView
        {
            get
            {
                // Reads false while no node item is set, whatever is stored. For example, with no
                // node and a stored true, toggling assigns true, which equals the stored value, so
                // nothing is written or raised.
                return (m_AdvancedView & m_NodeItem != null);
            }
            set
            {
                if ((m_AdvancedView != value))
                {
                    m_AdvancedView = value;
                    // Each change is written to the registry at once, so the next header created
                    // starts with it.
                    PWUtil5.clsRegistry.SetRegValue(PWApp.PWPO.SystemInformation.KeySettings, this.GetType().Name, "", "AdvancedView", (m_AdvancedView ? "YES" : "NO"));
                    this.OnPropertyChanged("AdvancedView");
                }
            }
        }
        public string Caption
        {
            get
            {
                string ret = "";
                if (m_UIViewModel != null)
                {
                    ret = m_UIViewModel.Caption;
                }
                if (m_NodeItem != null)
                {
                    // With node "P1" and UI caption "Params" this gives "P1 Params"; with only a
                    // node it gives "P1 ".
                    ret = (m_NodeItem.Caption + (" " + ret));
                }
                return ret;
            }
        }
        public bool CloseButtonVisible
        {
            get
            {
                bool ret = false;
                if (m_UIViewModel != null)
                {
                    ret = m_UIViewModel.CloseButtonVisible;
                }
                return ret;
            }
        }
        public System.Windows.Input.ICommand CommandActionMenu { get; private set; }
        public System.Windows.Input.ICommand CommandClose
        {
            get
            {
                return m_CommandClose;
            }
        }
        public System.Windows.Input.ICommand CommandToggleAdvancedView
        {
            get
            {
                return m_CommandToggleAdvancedView;
            }
        }
        public clsVMNodeItem NodeItem
        {
            get
            {
                return m_NodeItem;
            }
            set
            {
                if ((m_NodeItem != value))
                {
                    m_NodeItem = value;
                    this.OnPropertyChanged("NodeItem");
                    // AdvancedView depends on NodeItem, so its binding must be refreshed as well.
                    this.OnPropertyChanged("AdvancedView");
                    this.OnPropertyChanged("Caption");
                }
            }
        }

        private void CommandActionMenu_Action(object parameter)
        {
            try
            {
                PWUtil5.PWDebug.TraceIn();
                // No menu opens when the shown UI offers no actions or no anchor element is
                // passed.
                if (m_ActionList.Count > 0)
                {
                    UIElement control = (parameter as UIElement);
                    if (control != null)
                    {
                        ContextMenu popup = new ContextMenu();
                        foreach (var item in m_ActionList)
                        {
                            popup.Items.Add(item.GetMenuItem());
                        }
                        popup.PlacementTarget = control;
                        popup.IsOpen = true;
                    }
                }
                PWUtil5.PWDebug.TraceOut();
            }
            catch (Exception ex)
            {
                PWUtil5.PWDebug.ShowException(ex);
            }
        }

        private void CommandClose_Action()
        {
            try
            {
                PWUtil5.PWDebug.TraceIn();
                if (m_UIViewModel != null)
                {
                    m_UIViewModel.CloseUI();
                }
                PWUtil5.PWDebug.TraceOut();
            }
            catch (Exception ex)
            {
                PWUtil5.PWDebug.ShowException(ex);
            }
        }
        private void CommandToggleAdvancedView_Action()
        {
            try
            {
                PWUtil5.PWDebug.TraceIn();
                this.AdvancedView = !this.AdvancedView;
                PWUtil5.PWDebug.TraceOut();
            }
            catch (Exception ex)
            {
                PWUtil5.PWDebug.ShowException(ex);
            }
        }
    }
}
