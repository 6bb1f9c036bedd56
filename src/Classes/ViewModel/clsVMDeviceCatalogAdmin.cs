/*
 * Backs the device catalogue administration window with a drop-down of add-in functions and a
 * command that stores the visibility state of every catalogue view model the application holds.
 * IsEnabled is read once, in the constructor, from the catalogue-admin role flag, and it has no
 * change notification.
 */
using QuaneVel.Classes.Helper;
using PWUtil.WPF.Windows;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace QuaneVel.Classes.ViewModel
{
    public class clsVMDeviceCatalogAdmin : clsVMDeviceCatalogBase
    {
        public bool IsEnabled { get; private set; }

        public List<PWUtil.WPF.Classes.Action.clsAction> AddinActionList { get; private set; }
                
        public System.Windows.Input.ICommand CommandAddinActionMenu { get; private set; }

        public System.Windows.Input.ICommand CommandSaveVisibleState { get; private set; }

        public clsVMDeviceCatalogAdmin()
        {
            this.CommandAddinActionMenu = new PWUtil.WPF.Classes.General.clsCommand(this.CommandAddinActionMenu_Action);
            this.CommandSaveVisibleState = new PWUtil.WPF.Classes.General.clsCommand(this.CommandSaveVisibleState_Action);

            // The add-in functions are collected once, at construction, through the helper.
            this.AddinActionList = clsDeviceMenuHelper.GetDeviceCatalogueAdminFunctionList(PWApp);

            this.IsEnabled = PWApp.UserRoleFlag(QuaneVel.Windows.wpfAuthentification_deviceCatalogueAdmin.Role);
        }

        protected override bool Dispose(bool disposing)
        {
            return base.Dispose(disposing);
        }

        /// <summary>
        /// Asks each catalogue view model registered on the application to save its own visibility
        /// state; how it is stored is up to SaveVisible.
        /// </summary>
        private void CommandSaveVisibleState_Action()
        {
            try
            {
                PWUtil5.PWDebug.TraceIn();

                var app = ((QuaneVelNetWPF.App)System.Windows.Application.Current);

                foreach (var viewmodel in app.CatalogueList)
                {
                    viewmodel.SaveVisible();
                }

                PWUtil5.PWDebug.TraceOut();
            }
            catch (Exception ex)
            {
                // Failures are reported to the user and not rethrown.
                PWUtil5.PWDebug.ShowException(ex);
            }
        }

        /// <summary>
        /// Opens a newly built context menu of the add-in functions at the clicked element. Nothing
        /// happens when there are no functions or the parameter is not a UIElement.
        /// </summary>
        private void CommandAddinActionMenu_Action(object parameter)
        {
            try
            {
                PWUtil5.PWDebug.TraceIn();

                //if addins has added some TaskActions.. show them in the dropdown menu list
                if (this.AddinActionList.Count > 0)
                {
                    if(parameter is UIElement element)
                    {
                        System.Windows.Controls.ContextMenu contextMenu = new System.Windows.Controls.ContextMenu();

                        foreach (var action in this.AddinActionList)
                        {
                            contextMenu.Items.Add(action.GetMenuItem(true));
                        }

                        // Anchoring the menu to the element places it next to that element;
                        // setting IsOpen shows it.
                        contextMenu.PlacementTarget = element;
                        contextMenu.IsOpen = true; 
                    }
                }
                PWUtil5.PWDebug.TraceOut();
            }
            catch (Exception ex)
            {
                PWUtil5.PWDebug.ShowException(ex);
            }
        }
    }
}
