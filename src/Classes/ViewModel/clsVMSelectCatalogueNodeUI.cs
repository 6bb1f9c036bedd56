/*
 * Filters the device catalogue down to the entries that can be added under a given parent project
 * node, and closes the selection UI when the add command runs with an item selected. The base
 * class supplies the full item list to GetCatalogueAllList and holds SelectedItem; this class
 * narrows that list by visibility and by protocol match. The close action comes from the caller,
 * so closing and then reading the selection is the caller's job.
 */
using QuaneVel.Classes.Data;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using PWID.Classes;
using PWID.Interfaces;
using PWUtil.WPF.Classes.General;
using PWUtil5;

namespace QuaneVel.Classes.ViewModel
{
    public class clsVMSelectCatalogueNodeUI : clsVMDeviceCatalogBase
    {
        public const string CUIHASHKEY = "ADDDEVICE";
        private clsCommand m_CommandAddDevice;
        private string m_Caption = "Select device";
        private IQuaneVelProjectNode m_ParentProjectNode;
        /// <summary>
        /// Called only from the add command and only when SelectedItem is not null.
        /// </summary>
        private Action m_CloseUi;

        public clsVMSelectCatalogueNodeUI(IQuaneVelProjectNode parentprojectnode, Action closeui)
        {
            m_ParentProjectNode = parentprojectnode;
            m_CloseUi = closeui;
            m_CommandAddDevice = new clsCommand(CommandAddDevice_Action);
        }

        public override string Caption => m_Caption;
        public override bool CloseButtonVisible => false;
        public ICommand CommandAddDevice => m_CommandAddDevice;
        public override string Hashkey => CUIHASHKEY;
        public override bool IsMasterProjectNodeUI => true;

        /// <summary>
        /// With a parent node, an item is kept when at least one of its RequiredProtocols has the
        /// same Id as one of the parent catalogue object's SupportedProtocols. For example, if the
        /// parent supports Ids {1, 4} and the item requires {4}, it is kept. If the parent has no
        /// catalogue object, every item is dropped. Without a parent, only items that require no
        /// protocol but support at least one are kept.
        /// </summary>
        protected override List<clsVMCatalogueNodeItem> GetCatalogueAllList(List<clsVMCatalogueNodeItem> list)
        {
            // only devices visible
            List<clsVMCatalogueNodeItem> ret = new List<clsVMCatalogueNodeItem>();

            foreach (clsVMCatalogueNodeItem fviewmodel in list)
            {
                bool addnode = fviewmodel.CatalogueNode.Visible;

                if (addnode == true)
                {
                    // check protocol
                    if (m_ParentProjectNode != null)
                    {
                        // Reset so that only a matching protocol Id can put the item back in.
                        addnode = false;

                        if (m_ParentProjectNode.CatalogueObject != null)
                        {
                            foreach (QuaneVelProtocol fprotocolitem in m_ParentProjectNode.CatalogueObject.SupportedProtocols)
                            {
                                foreach (QuaneVelProtocol fdeviceitem in fviewmodel.CatalogueNode.RequiredProtocols)
                                {
                                    if (fprotocolitem.Id == fdeviceitem.Id)
                                    {
                                        addnode = true;
                                        break;
                                    }
                                }

                                if (addnode == true)
                                {
                                    // Stops the outer loop too once any match is found.
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Select protocol
                        addnode = (fviewmodel.CatalogueNode.RequiredProtocols.Count == 0) && (fviewmodel.CatalogueNode.SupportedProtocols.Count > 0);
                    }
                }

                if (addnode == true)
                {
                    ret.Add(fviewmodel);
                }
            }

            return ret;
        }

        private void CommandAddDevice_Action()
        {
            try
            {
                PWDebug.TraceIn();

                // With no selection the command does nothing and the UI stays open.
                if (SelectedItem != null)
                {
                    m_CloseUi();
                }

                PWDebug.TraceOut();
            }
            catch (Exception ex)
            {
                // Errors are shown to the user rather than passed on to the command source.
                PWDebug.ShowException(ex);
            }
        }
    }
}
