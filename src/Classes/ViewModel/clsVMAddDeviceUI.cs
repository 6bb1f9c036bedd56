/*
 * Shows the device catalogue, limited to the entries that can be added under the currently
 * selected project node, and adds the chosen entry to the project. The view model follows the
 * application's project-node selection and stores each new node through SetProjectNode, which
 * reloads the catalogue. GetCatalogueAllList keeps only visible entries whose protocols fit the
 * stored node. CommandAddDevice adds the selected entry as a child of the stored node, or at top
 * level when no node is stored, and then selects a newly created top-level node. The toolbar
 * actions for refreshing the catalogue and, for authorised users, administering it are localised
 * together with the caption.
 */
using System;
using System.Collections.Generic;
using System.Text;
using PWID.Classes;
using PWID.Interfaces;
using PWID.Enumerations;
using PWUtil.Language.Classes;
using PWUtil5;
using PWUtil.WPF.Classes.General;
using System.Windows.Input;
using PWUtil.WPF.Classes.Action;
using QuaneVel.Classes.Data;
using QuaneVel.Classes.Helper;
using PWUtil.WPF.Windows;

namespace QuaneVel.Classes.ViewModel
{
    public class clsVMAddDeviceUI : clsVMDeviceCatalogBase
    {
        /// <summary>
        /// Fixed key that Hashkey returns for every instance.
        /// </summary>
        public const string CUIHASHKEY = "ADDDEVICE";

        /// <summary>
        /// Language-file section for the caption, tooltip and action texts. The CDEF_ values are
        /// the defaults passed to GetString and are shown until SetLanguage runs.
        /// </summary>
        private const string CLNGSECTION = "ctrlAddDeviceUI";
        private const string CDEF_CAPTION = "Add device";
        private const string CDEF_ADDDEVICETOOLTIP = "Add device";

        private clsCommand m_CommandAddDevice;
        private string m_Caption = CDEF_CAPTION;
        private string m_ButtonAddDeviceTooltip = CDEF_ADDDEVICETOOLTIP;
        /// <summary>
        /// Parent for newly added devices and the basis of the protocol filter; null means top
        /// level.
        /// </summary>
        private IQuaneVelProjectNode m_ProjectNode;
        /// <summary>
        /// Tells a first SetProjectNode(null) call apart from a node that was never set, so the
        /// first call always reloads, even with null.
        /// </summary>
        private bool m_ProjectNodeInitialized;
        /// <summary>
        /// Holds only the actions this class created, so SetLanguage localises these and Dispose
        /// clears these without touching other entries of the base ActionList.
        /// </summary>
        List<clsAction> m_ActionList = new List<clsAction>();

        public clsVMAddDeviceUI()
        {
            // The administration action is offered only to users who hold the catalogue-admin
            // role; the refresh action is added for everyone.
            if (PWApp.UserRoleFlag(QuaneVel.Windows.wpfAuthentification_deviceCatalogueAdmin.Role))
            {
                m_ActionList.Add(new clsAction("btDeviceCatalogueAdmin", "Device catalogue administration", "", Action_DeviceCatalogueAdmin));
            }
            m_ActionList.Add(new clsAction("btRefreshDeviceCatalogue", "Refresh device catalogue", "", Action_RefreshDeviceCatalogue));

            foreach(var action in m_ActionList)
            {
                ActionList.Add(action);
            }
                        
            // Dispose removes this handler again; otherwise the event source would keep this view
            // model alive.
            PWApp.PWBO.SetSelectedProjectNodeEvent += PWBO_SetSelectedProjectNodeEvent;

            m_CommandAddDevice = new clsCommand(CommandAddDevice_Action);
        }

        protected override bool Dispose(bool disposing)
        {
            if (disposing)
            {
                PWApp.PWBO.SetSelectedProjectNodeEvent -= PWBO_SetSelectedProjectNodeEvent;
                m_ActionList.Clear();
            }
            
            return base.Dispose(disposing);
        }

        public override string Caption
        {
            get
            {
                return m_Caption;
            }
        }

        public string ButtonAddDeviceTooltip
        {
            get
            {
                return m_ButtonAddDeviceTooltip;
            }
        }

        public override bool CloseButtonVisible
        {
            get
            {
                return false;
            }
        }

        public System.Windows.Input.ICommand CommandAddDevice
        {
            get
            {
                return m_CommandAddDevice;
            }
        }
       
        public override string Hashkey
        {
            get
            {
                return CUIHASHKEY;
            }
        }

        public override bool IsMasterProjectNodeUI
        {
            get
            {
                return false;
            }
        }

        public override void SetLanguage(Language language)
        {
            base.SetLanguage(language);

            // The caption text is stored under a key equal to the section name itself.
            m_Caption = language.GetString(CLNGSECTION, CLNGSECTION, CDEF_CAPTION);
            m_ButtonAddDeviceTooltip = language.GetString(CLNGSECTION, "btAddDevice", CDEF_ADDDEVICETOOLTIP);

            OnPropertyChanged("ButtonAddDeviceTooltip");
            OnPropertyChanged("Caption");

            // Each action looks up its own text in this section.
            foreach (var action in m_ActionList)
            {
                action.SetLanguage(language, CLNGSECTION);
            }
        }

        public void SetProjectNode(IQuaneVelProjectNode node)
        {
            // Reloads on the very first call or when a different node arrives; selecting the same
            // node again does not rebuild the catalogue.
            if(!m_ProjectNodeInitialized || m_ProjectNode != node)
            {
                m_ProjectNodeInitialized = true;
                m_ProjectNode = node;
                ReloadCatalogue();
                OnPropertyChanged("Caption");
            }
        }

        /// <summary>
        /// Keeps an entry only if it is visible and its protocols fit. With a stored node, at least
        /// one required protocol Id must equal one that the node's catalogue object supports. For
        /// example, if the node supports Ids 1 and 2, an entry requiring 2 is kept, while an entry
        /// requiring only 3, or nothing at all, is dropped. A stored node without a catalogue
        /// object drops every entry. With no node, only entries that require nothing and support at
        /// least one protocol are kept.
        /// </summary>
        protected override List<clsVMCatalogueNodeItem> GetCatalogueAllList(List<clsVMCatalogueNodeItem> list)
        {
            List<clsVMCatalogueNodeItem> newlist = new List<clsVMCatalogueNodeItem>();

            foreach (var item in list)
            {
                bool append = item.CatalogueNode.Visible;

                if (append) //Only check protocols for this node, if visibility is set
                {
                    if (m_ProjectNode != null)
                    {
                        append = false;

                        //check protocols to master
                        if (m_ProjectNode.CatalogueObject != null)
                        {
                            foreach (var supported in m_ProjectNode.CatalogueObject.SupportedProtocols)
                            {
                                foreach (var required in item.CatalogueNode.RequiredProtocols)
                                {
                                    if (supported.Id == required.Id)
                                    {
                                        append = true;
                                        break;
                                    }
                                }

                                // Leave the outer loop as well once a matching Id pair is found.
                                if (append)
                                {
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        append = (item.CatalogueNode.RequiredProtocols.Count == 0) && (item.CatalogueNode.SupportedProtocols.Count > 0);
                    }
                }

                if (append)
                {
                    newlist.Add(item);
                }
            }

            return newlist;
        }

        private void PWBO_SetSelectedProjectNodeEvent(object sender, PWID.EventArgs.QuaneVelEventActionProjectNodeArgs e)
        {
            // The selection is read from the business object, not from the event arguments.
            SetProjectNode(PWApp.PWBO.SelectedProjectNode);
        }

        private void Action_RefreshDeviceCatalogue(clsAction action)
        {
            try
            {
                PWDebug.TraceIn();
                
                CommandRefreshDeviceCatalogue.Execute(null);

                PWDebug.TraceOut();
            }
            catch (Exception ex)
            {
                // Errors are shown to the user instead of being passed on, as in every handler of
                // this class.
                PWDebug.ShowException(ex);
            }
        }

        private void Action_DeviceCatalogueAdmin(clsAction action)
        {
            try
            {
                PWDebug.TraceIn();
                
                //create ui
                QuaneVel.Windows.wpfDeviceCatalogAdmin.FactoryShowDialog(System.Windows.Application.Current.MainWindow);
                
                // Reinitialises this view's catalogue data once the dialog call returns, so the
                // view does not keep showing the entries from before the administration.
                this.InitializeData(true);

                PWDebug.TraceOut();
            }
            catch (Exception ex)
            {
                PWDebug.ShowException(ex);
            }
        }
        
        private void CommandAddDevice_Action(object parameter)
        {
            try
            {
                PWDebug.TraceIn();

                //set selected item
                if (parameter is System.Windows.FrameworkElement fe)
                {
                    if (fe.DataContext is clsVMCatalogueNodeItem item)
                    {
                        SelectedItem = item;
                    }
                }

                if (SelectedItem != null)
                {
                    // Makes the parent node the application's selected node before adding under
                    // it.
                    if (m_ProjectNode != null)
                    {
                        clsQuaneVelHelpers.SetSelectedProjectNode(m_ProjectNode);
                    }

                    // A null m_ProjectNode adds the device at top level; the returned string is
                    // then used as the new node's key.
                    var node = PWApp.PWPO.Action.ProjectAddCatalogueNode(clsGuid.GetGuid(), m_ProjectNode, SelectedItem.CatalogueNode);

                    // Only a new top-level node is looked up and selected; under a parent, the
                    // selection made above stays.
                    if (!string.IsNullOrEmpty(node) && m_ProjectNode == null)
                    {
                        var sel = PWApp.PWBO.Project.GetProjectNode(node);

                        // If the key does not resolve to a node, the selection is left as it is.
                        if (sel != null) PWApp.PWBO.BeginSetSelectedProjectNode(clsGuid.GetGuid(), sel, null, null);
                    }
                }
                PWDebug.TraceOut();
            }
            catch (Exception ex)
            {
                PWDebug.ShowException(ex);
            }
        }
    }
}
