/*
 * Builds the context menus, keyboard shortcut tables and add-in or catalogue-admin action lists
 * for the device tree of a project view, and runs the entries the user picks. GetDeviceMenu and
 * GetDeviceShortCuts decide each entry from the node type, catalogue use cases, online state,
 * diagnosis state, clipboard content and user role flags, and add only entries that come out
 * enabled. Every entry is a clsAction whose Tag holds a tuple, and each Action_ handler casts the
 * Tag back to one fixed tuple shape and does nothing when the cast fails, so the shape built with
 * an entry must match its handler. Menus supplied by the node itself are rebuilt from flat lists
 * into trees by AddPWMenue and AddMenues, and add-in menus are merged by AddAddinDeviceMenu. The
 * handlers trace entry and exit and report exceptions through PWDebug instead of letting them
 * reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using QuaneVelNetWPF;
using PWUtil.WPF.Classes.Action;
using PWID.Classes;
using PWID.Interfaces;
using PWUtil5;
using PWID.Enumerations;
using PWID.Exceptions;
using QuaneVel.Interfaces;
using System.Linq;
using PWID.Intern.Interfaces;
using System.Windows.Input;
using QuaneVel.Classes.Data;
using QuaneVel.Classes.ViewModel;

namespace QuaneVel.Classes.Helper
{
    /// <summary>
    /// Holds no state of its own; every method reads what it needs from the application object, the
    /// project view or the node passed in, so results reflect the state at the moment of the call.
    /// </summary>
    public static class clsDeviceMenuHelper
    {
        #region Static-Methode

        /// <summary>
        /// Returns true when a node in the project collection is in OnlineConnect or
        /// OnlineDisconnect state, and reports through connectpossible whether the collection has
        /// any nodes at all. For example, nodes [offline, OnlineConnect] give connectpossible true
        /// and return true, and an empty collection gives false for both. Both stay false when
        /// PWBO, the project or its collection is null.
        /// </summary>
        private static bool IsAtLeastOneNodeConnected(clsQuaneVelApplication pwapp, out bool connectpossible)
        {
            bool ret = false;
            // An out parameter must be assigned on every path, so it is set before any of the null
            // checks can skip the rest.
            connectpossible = false;
            if ((pwapp.PWBO != null) && (pwapp.PWBO.Project != null))
            {
                ReadOnlyCollection<IQuaneVelProjectNode> nodelist = pwapp.PWBO.Project.Collection;
                if (nodelist != null)
                {
                    // The node count alone decides whether a connect is possible; the online
                    // states of the nodes play no part here.
                    if (nodelist.Count > 0)
                    {
                        connectpossible = true;
                    }

                    foreach (IQuaneVelProjectNode item in nodelist)
                    {
                        if (item == null)
                        {
                            // The scan stops at the first null entry, so nodes after it do not
                            // count toward the result.
                            break;
                        }
                        // OnlineDisconnect counts as connected, matching the per-node test in
                        // GetDeviceMenu, so both methods share one meaning of "connected".
                        if ((item.OnlineState == QuaneVelEnumNodeOnlineState.OnlineConnect) ||
                                   (item.OnlineState == QuaneVelEnumNodeOnlineState.OnlineDisconnect))
                        {
                            ret = true;
                            // One online node is enough for the result, so the rest of the list is
                            // not scanned.
                            break;
                        }
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Asks each add-in wrapper, in list order, for its menu of the given type for the node,
        /// and appends only the enabled items, each routed to Action_AddinMenu. When addseparator
        /// is true, one separator goes in before the first enabled item and none when nothing is
        /// enabled. The return counts every item and separator added; for example, two enabled
        /// items with addseparator true return 3, and all disabled items return 0.
        /// </summary>
        private static int AddAddinDeviceMenu(clsQuaneVelApplication pwapp, ItemCollection menuitems, IQuaneVelProjectNode node, QuaneVelEnumMenuTyp typ, bool addseparator)
        {
            int ret = 0;
            bool separatoradded = false;

            foreach (clsAddinWrapper addin in pwapp.AddinWrapperList)
            {
                ReadOnlyCollection<QuaneVelMenuItem> menue = addin.GetMenuList(typ, node);
                if ((menue != null) && (menue.Count > 0))
                {
                    foreach (QuaneVelMenuItem item in menue)
                    {
                        clsAction action = new clsAction(item.Caption, Action_AddinMenu);

                        // The tag pairs the wrapper with its item so that Action_AddinMenu calls
                        // back the same add-in that supplied the entry.
                        action.Tag = new Tuple<clsAddinWrapper, QuaneVelMenuItem>(addin, item);
                        action.EnabledFlag = item.Enabled;
                        action.CheckedFlag = item.Checked;

                        // Disabled add-in items are dropped instead of shown greyed out, which
                        // keeps the menu to what can actually run.
                        if (action.EnabledFlag == true)
                        {
                            // The separator is added lazily with the first enabled item, so an
                            // add-in group with nothing enabled leaves no stray separator behind.
                            if (addseparator && (separatoradded == false))
                            {
                                separatoradded = true;
                                menuitems.Add(new Separator());
                                ret++;
                            }

                            menuitems.Add(action.GetMenuItem(true));
                            ret++;
                        }
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Builds the lookup key for a shortcut as the numeric modifier value, a bar, then the key
        /// name; Control+C gives "2|C" and Delete without modifier gives "0|Delete". Any code that
        /// looks up a pressed key must build its key with this same method, or the texts will not
        /// match.
        /// </summary>
        public static string GetKeyboardHash(Key key, ModifierKeys modifier = ModifierKeys.None)
        {
            return ((int)modifier).ToString() + "|" + key.ToString();
        }

        /// <summary>
        /// Builds the shortcut table for the selected node item, or for the root when node is null.
        /// Delete, Copy and Paste follow the same role and use-case rules as the matching context
        /// menu entries, except that Paste here does not check the clipboard node's required
        /// protocols against the target. Keys come from GetKeyboardHash.
        /// </summary>
        public static Dictionary<string, clsAction> GetDeviceShortCuts(clsVMProjectView projectview, clsVMNodeItem node)
        {
            Dictionary<string, clsAction> ret = new Dictionary<string, clsAction>();
            IQuaneVelCatalogueNode node_catalog = null;
            clsAction action = null;
            clsQuaneVelApplication pwapp = projectview.PWApp;
            bool is_project_node = false;
            bool is_root = true;
            IQuaneVelProjectNode project_node = null;
            // The application object supplies the localized captions for the actions.
            App wpf_app = (App)System.Windows.Application.Current;
            // A null node means the root: is_root stays true, project_node stays null, and
            // is_project_node stays false.
            if (node != null)
            {
                project_node = node.ProjectNode;
                node_catalog = project_node.CatalogueObject;
                is_project_node = project_node.NodeTyp == QuaneVelEnumProjectNodeTyp.Node;
                is_root = false;
            }
            // One tuple is shared by all actions built here: the application, the project node
            // (null at root) and the project view, which is the shape the tree handlers cast the
            // Tag back to.
            Tuple<clsQuaneVelApplication, IQuaneVelProjectNode, clsVMProjectView> tag = new Tuple<clsQuaneVelApplication, IQuaneVelProjectNode, clsVMProjectView>(pwapp, project_node, projectview);

            // Delete needs a selected node, a catalogue entry that supports the Delete use case,
            // and the service role.
            if ((node != null) && node_catalog.UseCaseSupported(QuaneVelEnumDeviceUseCase.Delete) && pwapp.UserRoleFlag(QuaneVelEnumUserRole.UserRoleService))
            {
                action = new clsAction(wpf_app.GetString(enumItemText.DeviceMenuDelete), Action_DeleteProjectNode);
                action.Tag = tag;
                // Dictionary.Add throws on a duplicate key; the five keys added in this method
                // (Delete, Ctrl+Insert, Ctrl+C, Shift+Insert, Ctrl+V) are all different, so each
                // call can add every one at most once.
                ret.Add(clsDeviceMenuHelper.GetKeyboardHash(Key.Delete), action);
            }
            if (is_project_node && pwapp.UserRoleFlag(QuaneVelEnumUserRole.UserRoleService))
            {
                action = new clsAction(wpf_app.GetString(enumItemText.DeviceMenuCopyNode), Action_CopyProjectNode);
                action.Tag = tag;
                // The same action object is bound to both Ctrl+Insert and Ctrl+C, so either key
                // runs the one copy.
                ret.Add(clsDeviceMenuHelper.GetKeyboardHash(Key.Insert, ModifierKeys.Control), action);
                ret.Add(clsDeviceMenuHelper.GetKeyboardHash(Key.C, ModifierKeys.Control), action);
            }

            // Paste
            if (((is_project_node) || (is_root)) && (pwapp.PWBO.Clipboard.Collection.Count > 0) && pwapp.UserRoleFlag(QuaneVelEnumUserRole.UserRoleService))
            {
                // Paste is offered at the root or on a node of type Node, only while the clipboard
                // holds at least one entry and the user has the service role.
                action = new clsAction(wpf_app.GetString(enumItemText.DeviceMenuPasteNode), Action_PasteProjectNode);
                action.Tag = tag;
                ret.Add(clsDeviceMenuHelper.GetKeyboardHash(Key.Insert, ModifierKeys.Shift), action);
                ret.Add(clsDeviceMenuHelper.GetKeyboardHash(Key.V, ModifierKeys.Control), action);
            }

            return ret;
        }

        /// <summary>
        /// Builds the context menu for a node, or for the whole project when node is null, in
        /// groups: add, delete and multiple select or exchange and rename; copy and paste; connect
        /// and disconnect; upload, download and sort; then the node's own and add-in menus with
        /// properties and print, or at the root the add-in project entries and print project. The
        /// count variable tracks entries since the last separator, so a separator closes a group
        /// only when the group added something.
        /// </summary>
        public static ContextMenu GetDeviceMenu(clsVMProjectView projectview, IQuaneVelProjectNode node)
        {

            ContextMenu ret = new ContextMenu();
            clsQuaneVelApplication pwapp = projectview.PWApp;
            Tuple<clsQuaneVelApplication, IQuaneVelProjectNode, clsVMProjectView> tag = new Tuple<clsQuaneVelApplication, IQuaneVelProjectNode, clsVMProjectView>(pwapp, node, projectview);
            clsAction action = null;
            bool is_possible;
            bool is_root = true;
            bool is_connected;
            // Both start true so that for a single node they never restrict an entry; at the root
            // they are recomputed from the project's nodes.
            bool is_any_connected = true;
            bool is_any_connected_possible = true;
            IQuaneVelCatalogueNode node_catalog = null;
            bool is_project_node = false;
            bool is_diagnosis_active = false;
            int count = 0;
            int subcount = 0;
            App wpf_app = (App)System.Windows.Application.Current;

            is_diagnosis_active = pwapp.PWBO.Diagnosis.Active;
            if (node != null)
            {
                node_catalog = node.CatalogueObject;
                is_root = false;
                // For a single node, OnlineConnect and OnlineDisconnect both count as connected,
                // the same rule IsAtLeastOneNodeConnected uses.
                is_connected = (node.OnlineState == QuaneVelEnumNodeOnlineState.OnlineConnect) || (node.OnlineState == QuaneVelEnumNodeOnlineState.OnlineDisconnect);
                is_project_node = node.NodeTyp == QuaneVelEnumProjectNodeTyp.Node;
            }
            else
            {
                // At the root, is_connected means that any node is online, and
                // is_any_connected_possible means the project has at least one node.
                is_connected = IsAtLeastOneNodeConnected(pwapp, out is_any_connected_possible);
                // At the root, is_any_connected starts as "the project has nodes", not as "a node
                // is online"; it then gates Delete all, Read all, Write all, Print project and
                // Disconnect.
                is_any_connected = is_any_connected_possible;
            }
            // This also runs for a single node, where is_any_connected starts true, so during an
            // active diagnosis a node's Disconnect entry is hidden too; Connect is not affected
            // because it reads is_any_connected_possible instead.
            if (is_any_connected)
            {
                if (is_diagnosis_active)
                {   // Diagnose erlaubt immer keine projekweiten Funktionen
                    is_any_connected = false;
                }
            }

            // ADD
            if (is_root == false)
            {
                // A node may take children only when its catalogue entry supports at least one
                // protocol; a node without catalogue entry cannot, and the root always can.
                if (node_catalog != null)
                {
                    is_possible = node_catalog.SupportedProtocols.Count > 0;
                }
                else
                {
                    is_possible = false;
                }
            }
            else
            {
                is_possible = true;
            }
            action = new clsAction(wpf_app.GetString(enumItemText.DeviceMenuAdd), Action_Add);
            // Adding devices, like all editing entries in this menu, also needs the service role.
            action.EnabledFlag = is_possible && pwapp.UserRoleFlag(QuaneVelEnumUserRole.UserRoleService);
            action.Tag = tag;
            if (action.EnabledFlag == true)
            {
                ret.Items.Add(action.GetMenuItem(true));
                count++;
            }

            // DELETE
            if (node == null)
            {
                // At the root, Delete becomes Delete all and targets every node listed in the
                // view; it is shown only when the project has nodes and no diagnosis is running.
                action = new clsAction(wpf_app.GetString(enumItemText.DeviceMenuDeleteAll), Action_DeleteAllNodes);
                is_possible = is_any_connected;
            }
            else
            {
                // For a single node, Delete depends on the catalogue Delete use case; a node
                // without catalogue entry cannot be deleted from this menu.
                action = new clsAction(wpf_app.GetString(enumItemText.DeviceMenuDelete), Action_DeleteProjectNode);
                if (node_catalog != null)
                {
                    is_possible = node_catalog.UseCaseSupported(QuaneVelEnumDeviceUseCase.Delete);
                }
                else
                {
                    is_possible = false;
                }
            }
            action.EnabledFlag = is_possible && pwapp.UserRoleFlag(QuaneVelEnumUserRole.UserRoleService);
            action.Tag = tag;
            if (action.EnabledFlag == true)
            {
                ret.Items.Add(action.GetMenuItem(true));
                count++;
            }

            // Multiple select
            if (is_root)
            {
                // At the root, multiple select toggles the view's select mode and is offered only
                // when the view lists at least one node.
                action = new clsAction(wpf_app.GetString(enumItemText.DeviceMenuSelectMultiple), Action_MultipleSelect);
                action.Tag = tag;
                action.EnabledFlag = projectview.NodeList.Count > 0;
                if (action.EnabledFlag == true)
                {
                    // The separator is counted in count, so the group separator further down still
                    // follows even if nothing else in this group was added.
                    ret.Items.Add(new Separator());
                    count++;
                    ret.Items.Add(action.GetMenuItem(true));
                    count++;
                }
            }
            else if (is_project_node)
            {
                // Exchange is allowed when the catalogue supports ExchangeNode and the node either
                // has no children or has only childless modules. Only the first child's type is
                // checked: for example, a node with two empty modules allows exchange, while a
                // module with a child, or a first child that is not a Module, blocks it.
                if (node_catalog != null)
                {
                    is_possible = node_catalog.UseCaseSupported(QuaneVelEnumDeviceUseCase.ExchangeNode);
                }
                else
                {
                    is_possible = false;
                }
                if (is_possible)
                {
                    if (node.Children.Count > 0)
                    {
                        if (node.Children[0].NodeTyp == QuaneVelEnumProjectNodeTyp.Module)
                        {
                            foreach (IQuaneVelProjectNode module in node.Children)
                            {
                                if (module.Children.Count > 0)
                                {
                                    is_possible = false;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            is_possible = false;
                        }
                    }
                }

                // Exchange node
                action = new clsAction(wpf_app.GetString(enumItemText.DeviceMenuExchange), Action_Exchange);
                // Exchange additionally needs no active diagnosis, unlike Rename below.
                action.EnabledFlag = is_possible && pwapp.UserRoleFlag(QuaneVelEnumUserRole.UserRoleService) && !is_diagnosis_active;
                action.Tag = tag;
                if (action.EnabledFlag == true)
                {
                    count++;
                    ret.Items.Add(action.GetMenuItem(true));
                }

                // RENAME
                action = new clsAction(wpf_app.GetString(enumItemText.DeviceMenuRename), Action_Rename);
                // Renaming only needs the service role; no catalogue use case is checked.
                action.EnabledFlag = pwapp.UserRoleFlag(QuaneVelEnumUserRole.UserRoleService);
                action.Tag = tag;
                if (action.EnabledFlag == true)
                {
                    count++;
                    ret.Items.Add(action.GetMenuItem(true));
                }
            }

            // Closes the first group with a separator and resets count so the next group starts
            // its own tally.
            if (count > 0)
            {
                ret.Items.Add(new Separator());
                count = 0;
            }

            // Copy 
            if (is_project_node)
            {
                // Copy is offered only for nodes of type Node, never for modules or the root, and
                // needs the service role.
                action = new clsAction(wpf_app.GetString(enumItemText.DeviceMenuCopyNode), Action_CopyProjectNode);
                action.EnabledFlag = pwapp.UserRoleFlag(QuaneVelEnumUserRole.UserRoleService);
                action.Tag = tag;
                if (action.EnabledFlag == true)
                {
                    ret.Items.Add(action.GetMenuItem(true));
                    count++;
                }
            }

            // Paste 
            if (((is_project_node) || (is_root)) && (pwapp.PWBO.Clipboard.Collection.Count > 0))
            {
                // do_action decides whether the clipboard content fits the target; the entry is
                // created only when it does.
                bool do_action = false;
                // Only the first clipboard entry's catalogue is checked for fit, whatever else the
                // clipboard holds.
                IQuaneVelCatalogueNode clip_node_catalog = pwapp.PWBO.Clipboard.Collection[0].CatalogueObject;

                if (is_root)
                {
                    // At the root, only a clipboard node that requires no protocol fits, since
                    // there is no parent to provide one.
                    do_action = clip_node_catalog.RequiredProtocols.Count == 0;
                }
                // A node without catalogue entry supports no protocol, so it offers no paste.
                else if (node_catalog != null)
                {
                    // On a node, paste fits when any protocol id the node supports equals any
                    // protocol id the clipboard node requires. For example, a node supporting A
                    // and B with a clipboard node requiring B shows Paste, and one requiring only
                    // C does not.
                    foreach (QuaneVelProtocol supportedprotocol in node_catalog.SupportedProtocols)
                    {
                        foreach (QuaneVelProtocol requiredprotocol in clip_node_catalog.RequiredProtocols)
                        {
                            if (supportedprotocol.Id == requiredprotocol.Id)
                            {
                                do_action = true;
                                break;
                            }
                        }
                        // The inner break only leaves the required-protocol loop, so this second
                        // check ends the outer loop once a match is found.
                        if (do_action)
                        {
                            break;
                        }
                    }
                }

                if (do_action)
                {
                    action = new clsAction(wpf_app.GetString(enumItemText.DeviceMenuPasteNode), Action_PasteProjectNode);
                    action.EnabledFlag = pwapp.UserRoleFlag(QuaneVelEnumUserRole.UserRoleService);
                    action.Tag = tag;
                    if (action.EnabledFlag == true)
                    {
                        ret.Items.Add(action.GetMenuItem(true));
                        count++;
                    }
                }
            }

            // Closes the copy and paste group with a separator only when one of its entries was
            // added.
            if (count > 0)
            {
                ret.Items.Add(new Separator());
                count = 0;
            }


            // Connect DEVICE
            if (is_root == false)
            {
                // A single node can go online only when its catalogue supports the OpenOnline use
                // case; the same is_possible is then reused by Disconnect.
                if (node_catalog != null)
                {
                    is_possible = node_catalog.UseCaseSupported(QuaneVelEnumDeviceUseCase.OpenOnline);
                }
                else
                {
                    is_possible = false;
                }

                action = new clsAction(wpf_app.GetString(enumItemText.DeviceMenuConnect), Action_ConnectProjectNode);
            }
            else
            {
                // At the root, the use case does not apply, and whether the project has nodes
                // decides instead.
                is_possible = true;
                action = new clsAction(wpf_app.GetString(enumItemText.DeviceMenuConnect), Action_ConnectProjectNode);
            }

            // Connect needs the target offline, at least one node in the project and the use case
            // supported. At the root, is_possible is forced true, so the node count alone decides,
            // e.g. an empty project shows no Connect entry.
            action.EnabledFlag = (is_connected == false) && is_any_connected_possible && is_possible;
            action.Tag = tag;
            if (action.EnabledFlag == true)
            {
                count++;
                ret.Items.Add(action.GetMenuItem(true));
            }

            // Disconnect
            action = new clsAction(wpf_app.GetString(enumItemText.DeviceMenuDisconnect), Action_DisconnectProjectNode);
            // Disconnect reuses is_possible from the Connect step, so a node without the
            // OpenOnline use case never offers Disconnect either. At the root, a running diagnosis
            // hides Disconnect through is_any_connected.
            action.EnabledFlag = (is_connected == true) && is_any_connected && is_possible;
            action.Tag = tag;
            if (action.EnabledFlag == true)
            {
                count++;
                ret.Items.Add(action.GetMenuItem(true));
            }

            if (count > 0)
            {
                ret.Items.Add(new Separator());
                count = 0;
            }

            // Upload reads device data into the project; for a single node it depends on the
            // catalogue LoadtoProject use case.
            if (is_root == false)
            {
                // UPLOAD
                action = new clsAction(wpf_app.GetString(enumItemText.DeviceMenuReadDevice), Action_UploadProjectNode);
                if (node_catalog != null)
                {
                    is_possible = node_catalog.UseCaseSupported(QuaneVelEnumDeviceUseCase.LoadtoProject);
                }
                else
                {
                    is_possible = false;
                }
            }
            else
            {
                // At the root, the entry reads all devices and is gated by is_any_connected, so it
                // is hidden in an empty project or during a diagnosis.
                action = new clsAction(wpf_app.GetString(enumItemText.DeviceMenuReadAllDevice), Action_UploadProjectNode);
                is_possible = is_any_connected;
            }
            // Upload needs the normal role, download the maintain role and the editing entries the
            // service role; each is a separate UserRoleFlag check.
            action.EnabledFlag = is_possible && pwapp.UserRoleFlag(QuaneVelEnumUserRole.UserRoleNormal);
            action.Tag = tag;
            if (action.EnabledFlag == true)
            {
                count++;
                ret.Items.Add(action.GetMenuItem(true));
            }

            // DOWNLOAD
            if (is_root == false)
            {
                // For a single node, download writes the project data to the device and depends on
                // the catalogue WriteToDevice use case.
                action = new clsAction(wpf_app.GetString(enumItemText.DeviceMenuWriteDevice), Action_DownloadProjectNode);
                if (node_catalog != null)
                {
                    is_possible = node_catalog.UseCaseSupported(QuaneVelEnumDeviceUseCase.WriteToDevice);
                }
                else
                {
                    is_possible = false;
                }
            }
            else
            {
                // At the root, the entry writes all devices under the same is_any_connected gate
                // as Read all.
                action = new clsAction(wpf_app.GetString(enumItemText.DeviceMenuWriteAllDevice), Action_DownloadProjectNode);
                is_possible = is_any_connected;
            }
            action.EnabledFlag = is_possible && pwapp.UserRoleFlag(QuaneVelEnumUserRole.UserRoleMaintain);
            action.Tag = tag;
            if (action.EnabledFlag == true)
            {
                count++;
                ret.Items.Add(action.GetMenuItem(true));
            }

            // SORT FUNCTION
            if (is_root)
            {
                // The sort entry gets a separator of its own at the root whenever upload or
                // download entries came before it.
                if (count > 0)
                {
                    ret.Items.Add(new Separator());
                    count = 0;
                }

                // The caption is formatted with the current value of the project view sort
                // parameter, so the user sees the sort that is in effect.
                action = new clsAction(wpf_app.GetString(enumItemText.DeviceMenuSortProjectView, pwapp.ProgramParameterProjectViewSort.ToString()), Action_SortProjectView);
                action.Tag = tag;
                ret.Items.Add(action.GetMenuItem(true));
                count++;
            }

            // Closes the transfer or sort group before the node's own and add-in menus follow.
            if (count > 0)
            {
                ret.Items.Add(new Separator());
                count = 0;
            }

            // PW / ADDIN MENUE
            if (is_root == false)
            {
                // The node's own EditDevice menu comes first, rebuilt as a tree, followed directly
                // by the add-in EditDeviceAddin entries with no separator between them.
                count += AddPWMenue(pwapp, node, QuaneVelEnumMenuTyp.EditDevice, ret.Items, Action_DeviceMenu);
                count += AddAddinDeviceMenu(pwapp, ret.Items, node, QuaneVelEnumMenuTyp.EditDeviceAddin, false);

                MenuItem submenue = new MenuItem();
                submenue.Header = wpf_app.GetString(enumItemText.DeviceMenuAdditionalFunc);
                // The additional-functions submenu takes the node's own items first, then add-in
                // items, with a separator between them only when the node contributed something.
                subcount = AddPWMenue(pwapp, node, QuaneVelEnumMenuTyp.EditAdditionalFunction, submenue.Items, Action_DeviceMenu);
                subcount += AddAddinDeviceMenu(pwapp, submenue.Items, node, QuaneVelEnumMenuTyp.EditAdditionalFunction, subcount > 0);
                // Add-in EditDevice items are appended to the main menu with a separator only when
                // something came before them in this group.
                count += AddAddinDeviceMenu(pwapp, ret.Items, node, QuaneVelEnumMenuTyp.EditDevice, count > 0);

                // The submenu is enabled and added only when it ended up with items; separators
                // count toward Items.Count here.
                submenue.IsEnabled = (submenue.Items.Count > 0);
                if (submenue.IsEnabled)
                {
                    count++;
                    ret.Items.Add(submenue);
                }

                // PROPERYTIES
                if (node != null)
                {
                    // uinfotyp and externa_call are filled by reference by GetUserInterfaceProgId
                    // but are not used further here; only whether the returned prog id is
                    // non-empty matters.
                    QuaneVelEnumWindowDisplayTyp uinfotyp = default(QuaneVelEnumWindowDisplayTyp);
                    bool externa_call = false;

                    // The Properties entry appears only when the node offers a user interface of
                    // type Properties, reported as a non-empty prog id.
                    if (modUseCase.GetUserInterfaceProgId(node, QuaneVelEnumUserinterfaceType.Properties, "", ref uinfotyp, ref externa_call) != "")
                    {
                        action = new clsAction(wpf_app.GetString(enumItemText.DeviceMenuProperties), Action_Poperties);
                        action.Tag = tag;

                        if (action.EnabledFlag == true)
                        {
                            count++;
                            ret.Items.Add(action.GetMenuItem(true));
                        }
                    }
                }


                // PRINT from UI or PW's Menue
                bool has_print_addin = false;

                // Detects whether any add-in offers print items for this node; the first one found
                // is enough.
                foreach (clsAddinWrapper addin in pwapp.AddinWrapperList)
                {
                    ReadOnlyCollection<QuaneVelMenuItem> menue = addin.GetMenuList(QuaneVelEnumMenuTyp.Print, node);
                    if ((menue != null) && (menue.Count > 0))
                    {
                        has_print_addin = true;
                        break;
                    }
                }

                // The print submenu starts disabled and is only shown if a branch below enables it
                // or replaces it.
                submenue = new MenuItem();
                submenue.Header = wpf_app.GetString(enumItemText.DeviceMenuPrint);
                submenue.IsEnabled = false;

                ReadOnlyCollection<QuaneVelMenuItem> mnueprinter = modUseCase.GetMenu(node, QuaneVelEnumMenuTyp.Print);

                if (mnueprinter != null)
                {
                    // With exactly one print item from the node and no add-in print items, a plain
                    // entry is shown instead of a submenu, bound to that one item; two or more
                    // items, or any add-in items, use the submenu.
                    if ((mnueprinter.Count == 1) && (has_print_addin == false))
                    {
                        action = new clsAction(wpf_app.GetString(enumItemText.DeviceMenuPrint), Action_DevicePrintMenu);
                        action.EnabledFlag = mnueprinter[0].Enabled;
                        action.CheckedFlag = mnueprinter[0].Checked;
                        action.Tag = new Tuple<clsQuaneVelApplication, IQuaneVelProjectNode, QuaneVelMenuItem>(pwapp, node, mnueprinter[0]);
                        // submenue now refers to this single entry, so the visibility check at the
                        // end applies to it.
                        submenue = action.GetMenuItem(true);
                    }
                    else if (mnueprinter.Count >= 1)
                    {
                        submenue.IsEnabled = true;
                        subcount = AddPWMenue(pwapp, node, QuaneVelEnumMenuTyp.Print, submenue.Items, Action_DevicePrintMenu);
                    }
                }

                // Add-in print items join the same submenu, separated from the node's print items
                // when those exist.
                if (has_print_addin)
                {
                    subcount += AddAddinDeviceMenu(pwapp, submenue.Items, node, QuaneVelEnumMenuTyp.Print, subcount > 0);
                }

                if (submenue.IsEnabled)
                {
                    ret.Items.Add(submenue);
                }
            }
            else
            {
                // At the root, add-in entries for EditDeviceAddin and then for Project are
                // appended, each with a separator only when something precedes it.
                count += AddAddinDeviceMenu(pwapp, ret.Items, node, QuaneVelEnumMenuTyp.EditDeviceAddin, count > 0);
                count += AddAddinDeviceMenu(pwapp, ret.Items, node, QuaneVelEnumMenuTyp.Project, count > 0);

                // PRINT PROJECT
                action = new clsAction(wpf_app.GetString(enumItemText.DeviceMenuPrintProject), Action_PrintProject);
                // Print project shares the is_any_connected gate, so it is hidden in an empty
                // project or during a diagnosis.
                action.EnabledFlag = is_any_connected;
                action.Tag = tag;
                if (action.EnabledFlag == true)
                {
                    ret.Items.Add(action.GetMenuItem(true));
                }
            }

            return ret;
        }

        /// <summary>
        /// Collects the Epa menu items of all add-ins for the node as actions shown with the add-in
        /// image, sorted by caption. The key appends a running counter to the caption so equal
        /// captions never collide in the SortedList; for example, captions "B" then "A" give keys
        /// "B0" and "A1" and come back as A, B. Digits are compared as text, so "X10" sorts before
        /// "X2".
        /// </summary>
        public static List<clsAction> GetEPAList(clsQuaneVelApplication pwapp, IQuaneVelProjectNode node)
        {
            SortedList<string, clsAction> ret = new SortedList<string, clsAction>();
            int menucount = 0;

            foreach (clsAddinWrapper addin in pwapp.AddinWrapperList)
            {
                ReadOnlyCollection<QuaneVelMenuItem> menue = addin.GetMenuList(QuaneVelEnumMenuTyp.Epa, node);
                if ((menue != null) && (menue.Count > 0))
                {
                    foreach (QuaneVelMenuItem item in menue)
                    {
                        clsAction action = new clsAction(item.Id, item.Caption, "ImageButtonAddins", Action_AddinMenu, true);
                        action.Tag = new Tuple<clsAddinWrapper, QuaneVelMenuItem>(addin, item);
                        // The counter runs across all add-ins, so every key in this call is unique
                        // and Add cannot throw on a duplicate.
                        ret.Add(item.Caption + (menucount++).ToString(), action);
                    }
                }
            }

            // The values are copied out in key order, which is the caption order the caller shows.
            return new List<clsAction>(ret.Values);
        }

        /// <summary>
        /// Collects the catalogue administration functions, first from every device object of the
        /// kernel and then from every add-in, into one list sorted by caption. A single counter
        /// runs across both sources, so two entries with the same caption stay distinct keys;
        /// device entries route to Action_PWDOMenu and add-in entries to Action_AddinMenu.
        /// </summary>
        public static List<clsAction> GetDeviceCatalogueAdminFunctionList(clsQuaneVelApplication pwapp)
        {
            SortedList<string, clsAction> ret = new SortedList<string, clsAction>();
            int menucount = 0;

            // PWBO is cast to the kernel interface to reach its device object collection; the cast
            // throws if PWBO does not implement it.
            foreach (IQuaneVelDeviceInt device in ((IQuaneVelKernelInt)pwapp.PWBO).DeviceObjectCollection)
            {
                // Begin and End are paired on the same result before moving on to the next device;
                // a null result skips that device.
                IAsyncResult result = device.BeginGetMenu(QuaneVelEnumMenuTyp.CatalogueAdmin, null, null, null);
                if (result != null)
                {
                    ReadOnlyCollection<QuaneVelMenuItem> menu = device.EndGetMenu(result);
                    if ((menu != null) && (menu.Count > 0))
                    {
                        foreach (QuaneVelMenuItem item in menu)
                        {
                            clsAction action = new clsAction(item.Id, item.Caption, "", Action_PWDOMenu, true);
                            action.Tag = new Tuple<IQuaneVelDeviceInt, QuaneVelMenuItem>(device, item);
                            ret.Add(item.Caption + (menucount++).ToString(), action);
                        }
                    }
                }
            }

            foreach (clsAddinWrapper addin in pwapp.AddinWrapperList)
            {
                // Add-ins are asked with a null node because catalogue administration is not tied
                // to any project node.
                ReadOnlyCollection<QuaneVelMenuItem> menue = addin.GetMenuList(QuaneVelEnumMenuTyp.CatalogueAdmin, null);
                if ((menue != null) && (menue.Count > 0))
                {
                    foreach (QuaneVelMenuItem item in menue)
                    {
                        clsAction action = new clsAction(item.Id, item.Caption, "", Action_AddinMenu, true);
                        action.Tag = new Tuple<clsAddinWrapper, QuaneVelMenuItem>(addin, item);
                        ret.Add(item.Caption + (menucount++).ToString(), action);
                    }
                }
            }
            return new List<clsAction>(ret.Values);
        }

        /// <summary>
        /// Fetches the node's flat menu list of the given type and rebuilds it as a tree: each item
        /// is wrapped, items without Parent become top-level entries, and the others are appended
        /// to their parent's Items. A parent must come earlier in the list than its children, since
        /// the lookup by parent Id throws KeyNotFoundException otherwise. Returns the count of
        /// top-level entries and separators added, and 0 when the list is null.
        /// </summary>
        private static int AddPWMenue(clsQuaneVelApplication pwapp, IQuaneVelProjectNode node, QuaneVelEnumMenuTyp menutyp, ItemCollection parentitems, Action<clsAction> cbfunc)
        {
            int ret = 0;
            ReadOnlyCollection<QuaneVelMenuItem> list = modUseCase.GetMenu(node, menutyp);

            if (list != null)
            {
                List<clsPWMenuItem> menulist = new List<clsPWMenuItem>();
                Dictionary<string, clsPWMenuItem> menudict = new Dictionary<string, clsPWMenuItem>();

                // Alle Elemente erfassen
                foreach (QuaneVelMenuItem menu in list)
                {
                    clsPWMenuItem item = new clsPWMenuItem(menu);
                    // The indexer overwrites on a repeated Id, so later children of that Id attach
                    // to the latest item registered under it.
                    menudict[menu.Id] = item;

                    if (menu.Parent == null)
                    {
                        menulist.Add(item);
                    }
                    else
                    {
                        menudict[menu.Parent.Id].Items.Add(item);
                    }
                }

                // Only the items whose Parent is null are passed in; nested items reach the menu
                // through recursion in AddMenues.
                ret += AddMenues(pwapp, node, parentitems, menulist, cbfunc);
            }

            return ret;
        }

        /// <summary>
        /// Adds the items of one tree level and recurses into children. An item captioned "-"
        /// becomes a separator only after at least one real entry since the last separator, so
        /// leading and doubled separators vanish: for example, ["-", "A", "-", "-", "B"] gives A,
        /// separator, B. Disabled items are skipped, and a parent item shows only when
        /// HasEnabledChildren finds something to run under it. The return counts entries of this
        /// level only; nested entries are not added in.
        /// </summary>
        private static int AddMenues(clsQuaneVelApplication pwapp, IQuaneVelProjectNode node, ItemCollection parentitems, List<clsPWMenuItem> menulist, Action<clsAction> cbfunc)
        {
            int ret = 0;
            int count = 0;

            foreach (clsPWMenuItem menuitem in menulist)
            {
                QuaneVelMenuItem pwitem = menuitem.MenuItem;
                if (pwitem.Caption == "-")
                {
                    if (count > 0)
                    {
                        count = 0;
                        parentitems.Add(new Separator());
                        ret++;
                    }
                }
                else
                {
                    // A parent item needs both its own Enabled flag and an enabled descendant; a
                    // leaf only needs its own flag.
                    bool hasenabled = pwitem.Enabled;

                    if (hasenabled && (menuitem.Items.Count > 0))
                    {
                        hasenabled = HasEnabledChildren(menuitem);
                    }

                    if (hasenabled)
                    {
                        // Each entry carries the application, the node and the source item, which
                        // is the tuple shape Action_DeviceMenu and Action_DevicePrintMenu cast to.
                        clsAction action = new clsAction(pwitem.Caption, cbfunc) { EnabledFlag = pwitem.Enabled, CheckedFlag = pwitem.Checked, Tag = new Tuple<clsQuaneVelApplication, IQuaneVelProjectNode, QuaneVelMenuItem>(pwapp, node, pwitem) };

                        MenuItem newitem = action.GetMenuItem(true);

                        parentitems.Add(newitem);
                        ret++;
                        count++;

                        if (menuitem.Items.Count > 0)
                        {
                            // Children go into the new menu item's own Items, so the WPF menu
                            // mirrors the rebuilt tree.
                            AddMenues(pwapp, node, newitem.Items, menuitem.Items, cbfunc);
                        }
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Returns true when at least one non-separator child is enabled and is either a leaf or
        /// has an enabled descendant by the same rule, applied recursively. For example, children
        /// ["-", disabled X, enabled Y whose only child Z is disabled] give false, because Y has
        /// nothing enabled below it. A node without children returns false.
        /// </summary>
        private static bool HasEnabledChildren(clsPWMenuItem menuitem)
        {
            bool ret = menuitem.Items.Count > 0;

            if (ret)
            {
                int count = 0;
                foreach (clsPWMenuItem item in menuitem.Items)
                {
                    bool isenaled = false;
                    QuaneVelMenuItem pwitem = item.MenuItem;
                    if (pwitem.Caption != "-")
                    {
                        if (pwitem.Enabled)
                        {
                            if (item.Items.Count > 0)
                            {
                                isenaled = HasEnabledChildren(item);
                            }
                            else
                            {
                                isenaled = true;
                            }
                        }

                        if (isenaled)
                        {
                            count++;
                        }
                    }
                }
                // Only whether count is above zero matters; the loop does not stop at the first
                // hit.
                ret = count > 0;
            }

            return ret;
        }


        #endregion


        #region Action-Method

        /// <summary>
        /// Opens the add-device UI under the key "ADDDEVICE", passing the tagged node, which is
        /// null when the entry came from the root menu.
        /// </summary>
        private static void Action_Add(clsAction action)
        {
            try
            {
                PWDebug.TraceIn();

                Tuple<clsQuaneVelApplication, IQuaneVelProjectNode, clsVMProjectView> tag = action.Tag as Tuple<clsQuaneVelApplication, IQuaneVelProjectNode, clsVMProjectView>;

                if (tag != null)
                {
                    App wpf_app = (App)System.Windows.Application.Current;
                    wpf_app.ShowUi("ADDDEVICE", typeof(Controls.ctrlAddDeviceUI), tag.Item2);
                }

                PWDebug.TraceOut();
            }
            catch (Exception ex)
            {
                PWDebug.ShowException(ex);
            }
        }

        /// <summary>
        /// Goes online for the tagged node or for the whole project. While a diagnosis is active,
        /// the user is asked first; on Yes the diagnosis is cancelled asynchronously and the
        /// connect runs from its callback, and on No nothing happens. Without a diagnosis the
        /// connect runs at once.
        /// </summary>
        private static void Action_ConnectProjectNode(clsAction action)
        {
            try
            {
                PWDebug.TraceIn();

                Tuple<clsQuaneVelApplication, IQuaneVelProjectNode, clsVMProjectView> tag = action.Tag as Tuple<clsQuaneVelApplication, IQuaneVelProjectNode, clsVMProjectView>;
                if (tag != null)
                {
                    clsQuaneVelApplication pwapp = tag.Item1;
                    if (pwapp.PWBO.Diagnosis.Active)
                    {
                        // The callback has its own try and catch because it runs after this method
                        // has returned, outside the surrounding handler.
                        AsyncCallback cbAsync = new AsyncCallback(ar =>
                        {
                            try
                            {
                                // The connect only follows when ending the cancel reports success;
                                // otherwise the node stays offline without a message from here.
                                if (pwapp.PWBO.Diagnosis.EndCancelDiagnosisUpdate(ar))
                                {
                                    // The action passed as async state to
                                    // BeginCancelDiagnosisUpdate is recovered here, so the
                                    // callback connects the same target the user chose.
                                    Action_InternConnectProjectNode(ar.AsyncState as PWUtil.WPF.Classes.Action.clsAction);
                                }
                            }
                            catch (Exception ex)
                            {
                                PWDebug.ShowException(ex);
                            }
                        });
                        App wpf_app = (App)System.Windows.Application.Current;
                        if (wpf_app.MessageBox(enumItemText.MsgConnectStopDiagnosis, enumMsgBoxButtons.YesNo) == enumMsgBoxResult.Yes)
                        {
                            // A null async result is turned into an internal error, which the
                            // catch below reports.
                            if (pwapp.PWBO.Diagnosis.BeginCancelDiagnosisUpdate(clsGuid.GetGuid(), cbAsync, action) == null)
                            {
                                throw new QuaneVelExceptionInternalError("Action_ConnectProjectNode: BeginCancelDiagnosisUpdate returned null");
                            }
                        }
                    }
                    else
                    {
                        Action_InternConnectProjectNode(action);
                    }
                }

                PWDebug.TraceOut();
            }
            catch (Exception ex)
            {
                PWDebug.ShowException(ex);
            }
        }

        /// <summary>
        /// Does the actual connect: a single node through ConnectDevice, or, when the tag holds no
        /// node, every node listed in the project view in one ConnectDeviceList call. A null action
        /// or a Tag of another shape does nothing.
        /// </summary>
        private static void Action_InternConnectProjectNode(clsAction action)
        {
            try
            {
                PWDebug.TraceIn();
                if (action != null)
                {
                    Tuple<clsQuaneVelApplication, IQuaneVelProjectNode, clsVMProjectView> tag = action.Tag as Tuple<clsQuaneVelApplication, IQuaneVelProjectNode, clsVMProjectView>;
                    if (tag != null)
                    {
                        clsQuaneVelApplication pwapp = tag.Item1;
                        IQuaneVelProjectNode node = tag.Item2;
                        if (node != null)
                        {
                            modUseCase.ConnectDevice(pwapp.PWPO, node);
                        }
                        else
                        {
                            clsVMProjectView projview = tag.Item3;
                            // The view items are mapped to their project nodes because the
                            // use-case layer works on project nodes, not on view models.
                            List<IQuaneVelProjectNode> nodelist = new List<IQuaneVelProjectNode>();

                            foreach (clsVMNodeItem item in projview.NodeList)
                            {
                                nodelist.Add(item.ProjectNode);
                            }
                            modUseCase.ConnectDeviceList(pwapp.PWPO, nodelist);
                        }
                    }
                }

                PWDebug.TraceOut();
            }
            catch (Exception ex)
            {
                PWDebug.ShowException(ex);
            }
        }

        /// <summary>
        /// Deletes every node currently listed in the project view, passing them in one
        /// DeleteDeviceList call.
        /// </summary>
        private static void Action_DeleteAllNodes(clsAction action)
        {
            try
            {
                PWDebug.TraceIn();

                Tuple<clsQuaneVelApplication, IQuaneVelProjectNode, clsVMProjectView> tag = action.Tag as Tuple<clsQuaneVelApplication, IQuaneVelProjectNode, clsVMProjectView>;
                if (tag != null)
                {
                    clsVMProjectView projview = tag.Item3;
                    List<IQuaneVelProjectNode> nodelist = new List<IQuaneVelProjectNode>();

                    foreach (clsVMNodeItem item in projview.NodeList)
                    {
                        nodelist.Add(item.ProjectNode);
                    }
                    modUseCase.DeleteDeviceList(nodelist);
                }

                PWDebug.TraceOut();
            }
            catch (Exception ex)
            {
                PWDebug.ShowException(ex);
            }
        }

        /// <summary>
        /// Flips the project view's select mode, so the same entry turns multiple selection on and
        /// off.
        /// </summary>
        private static void Action_MultipleSelect(clsAction action)
        {
            try
            {
                PWDebug.TraceIn();

                Tuple<clsQuaneVelApplication, IQuaneVelProjectNode, clsVMProjectView> tag = action.Tag as Tuple<clsQuaneVelApplication, IQuaneVelProjectNode, clsVMProjectView>;
                if (tag != null)
                {
                    clsVMProjectView projview = tag.Item3;
                    projview.IsSelectModeActive = !projview.IsSelectModeActive;
                }

                PWDebug.TraceOut();
            }
            catch (Exception ex)
            {
                PWDebug.ShowException(ex);
            }
        }

        /// <summary>
        /// Adds the tagged node to the clipboard through the project object's actions, with a fresh
        /// GUID for each call.
        /// </summary>
        private static void Action_CopyProjectNode(clsAction action)
        {
            try
            {
                PWDebug.TraceIn();

                Tuple<clsQuaneVelApplication, IQuaneVelProjectNode, clsVMProjectView> tag = action.Tag as Tuple<clsQuaneVelApplication, IQuaneVelProjectNode, clsVMProjectView>;
                if (tag != null)
                {
                    clsQuaneVelApplication pwapp = tag.Item1;
                    IQuaneVelProjectNode node = tag.Item2;

                    pwapp.PWPO.Action.ClipboardAddProjectNode(clsGuid.GetGuid(), node);
                }

                PWDebug.TraceOut();
            }
            catch (Exception ex)
            {
                PWDebug.ShowException(ex);
            }
        }

        /// <summary>
        /// Pastes into the tagged node, or at the top level when the node is null; the node pasted
        /// is the business object's SelectedClipboardNode, which the menu's protocol check did not
        /// itself look at.
        /// </summary>
        private static void Action_PasteProjectNode(clsAction action)
        {
            try
            {
                PWDebug.TraceIn();

                Tuple<clsQuaneVelApplication, IQuaneVelProjectNode, clsVMProjectView> tag = action.Tag as Tuple<clsQuaneVelApplication, IQuaneVelProjectNode, clsVMProjectView>;
                if (tag != null)
                {
                    clsQuaneVelApplication pwapp = tag.Item1;
                    IQuaneVelProjectNode node = tag.Item2;

                    pwapp.PWPO.Action.ProjectAddClipboardNode(clsGuid.GetGuid(), node, pwapp.PWBO.SelectedClipboardNode);
                }

                PWDebug.TraceOut();
            }
            catch (Exception ex)
            {
                PWDebug.ShowException(ex);
            }
        }

        /// <summary>
        /// Deletes the single tagged node through the use-case layer.
        /// </summary>
        private static void Action_DeleteProjectNode(clsAction action)
        {
            try
            {
                PWDebug.TraceIn();

                Tuple<clsQuaneVelApplication, IQuaneVelProjectNode, clsVMProjectView> tag = action.Tag as Tuple<clsQuaneVelApplication, IQuaneVelProjectNode, clsVMProjectView>;
                if (tag != null)
                {
                    IQuaneVelProjectNode node = tag.Item2;
                    modUseCase.DeleteDevice(node, true);
                }

                PWDebug.TraceOut();
            }
            catch (Exception ex)
            {
                PWDebug.ShowException(ex);
            }
        }

        /// <summary>
        /// Runs a node menu entry by handing the source item's UiTyp and UiTypInfo to
        /// DoProjectNodeAction; its tag carries the menu item in third place instead of the project
        /// view.
        /// </summary>
        private static void Action_DeviceMenu(clsAction action)
        {
            try
            {
                PWDebug.TraceIn();

                Tuple<clsQuaneVelApplication, IQuaneVelProjectNode, QuaneVelMenuItem> tag = action.Tag as Tuple<clsQuaneVelApplication, IQuaneVelProjectNode, QuaneVelMenuItem>;
                if (tag != null)
                {
                    tag.Item1.PWPO.Action.DoProjectNodeAction(clsGuid.GetGuid(), tag.Item2, tag.Item3.UiTyp, tag.Item3.UiTypInfo);
                }

                PWDebug.TraceOut();
            }
            catch (Exception ex)
            {
                PWDebug.ShowException(ex);
            }
        }

        /// <summary>
        /// Runs a node print entry by handing the item's UiTyp and UiTypInfo to DevicePrint, using
        /// the same tuple shape as Action_DeviceMenu.
        /// </summary>
        private static void Action_DevicePrintMenu(clsAction action)
        {
            try
            {
                PWDebug.TraceIn();

                Tuple<clsQuaneVelApplication, IQuaneVelProjectNode, QuaneVelMenuItem> tag = action.Tag as Tuple<clsQuaneVelApplication, IQuaneVelProjectNode, QuaneVelMenuItem>;
                if (tag != null)
                {
                    modUseCase.DevicePrint(tag.Item2, tag.Item3.UiTyp, tag.Item3.UiTypInfo);
                }

                PWDebug.TraceOut();
            }
            catch (Exception ex)
            {
                PWDebug.ShowException(ex);
            }
        }

        /// <summary>
        /// Goes offline for the tagged node, or for every node listed in the view when the node is
        /// null; unlike connect, no diagnosis prompt is involved.
        /// </summary>
        private static void Action_DisconnectProjectNode(clsAction action)
        {
            try
            {
                PWDebug.TraceIn();

                Tuple<clsQuaneVelApplication, IQuaneVelProjectNode, clsVMProjectView> tag = action.Tag as Tuple<clsQuaneVelApplication, IQuaneVelProjectNode, clsVMProjectView>;
                if (tag != null)
                {
                    clsQuaneVelApplication pwapp = tag.Item1;
                    IQuaneVelProjectNode node = tag.Item2;

                    if (node != null)
                    {
                        modUseCase.DisconnectDevice(pwapp.PWPO, node);
                    }
                    else
                    {
                        clsVMProjectView projview = tag.Item3;
                        List<IQuaneVelProjectNode> nodelist = new List<IQuaneVelProjectNode>();

                        foreach (clsVMNodeItem item in projview.NodeList)
                        {
                            nodelist.Add(item.ProjectNode);
                        }
                        modUseCase.DisconnectDeviceList(pwapp.PWPO, nodelist);
                    }
                }

                PWDebug.TraceOut();
            }
            catch (Exception ex)
            {
                PWDebug.ShowException(ex);
            }
        }

        /// <summary>
        /// Writes the tagged node to its device, or every node listed in the view when the node is
        /// null.
        /// </summary>
        private static void Action_DownloadProjectNode(clsAction action)
        {
            try
            {
                PWDebug.TraceIn();

                Tuple<clsQuaneVelApplication, IQuaneVelProjectNode, clsVMProjectView> tag = action.Tag as Tuple<clsQuaneVelApplication, IQuaneVelProjectNode, clsVMProjectView>;
                if (tag != null)
                {
                    IQuaneVelProjectNode node = tag.Item2;
                    if (node != null)
                    {
                        modUseCase.DownloadDevice(node, true);
                    }
                    else
                    {
                        clsVMProjectView projview = tag.Item3;
                        List<IQuaneVelProjectNode> nodelist = new List<IQuaneVelProjectNode>();

                        foreach (clsVMNodeItem item in projview.NodeList)
                        {
                            nodelist.Add(item.ProjectNode);
                        }
                        modUseCase.DownloadDeviceList(nodelist);
                    }
                }

                PWDebug.TraceOut();
            }
            catch (Exception ex)
            {
                PWDebug.ShowException(ex);
            }
        }

        /// <summary>
        /// Starts the exchange asynchronously with no callback and no state, so completion is not
        /// observed here.
        /// </summary>
        private static void Action_Exchange(clsAction action)
        {
            try
            {
                PWDebug.TraceIn();

                Tuple<clsQuaneVelApplication, IQuaneVelProjectNode, clsVMProjectView> tag = action.Tag as Tuple<clsQuaneVelApplication, IQuaneVelProjectNode, clsVMProjectView>;
                if (tag != null)
                {
                    tag.Item1.PWPO.Action.BeginExchangeProjectNode(clsGuid.GetGuid(), tag.Item2, null, null);
                }

                PWDebug.TraceOut();
            }
            catch (Exception ex)
            {
                PWDebug.ShowException(ex);
            }
        }

        /// <summary>
        /// Shows the tag-name dialog prefilled with the node's current tag name; the dialog returns
        /// the edited text by reference. The name is set only when the dialog returns true, since a
        /// false or null result fails the comparison.
        /// </summary>
        private static void Action_Rename(clsAction action)
        {
            try
            {
                PWDebug.TraceIn();

                Tuple<clsQuaneVelApplication, IQuaneVelProjectNode, clsVMProjectView> tag = action.Tag as Tuple<clsQuaneVelApplication, IQuaneVelProjectNode, clsVMProjectView>;
                if (tag != null)
                {
                    string txt = tag.Item2.Tagname;
                    App wpf_app = (App)System.Windows.Application.Current;
                    if (QuaneVel.Windows.wndSetTagname.FactoryShowDialog(wpf_app.MainWindow, ref txt) == true)
                    {
                        tag.Item2.BeginSetTagname(clsGuid.GetGuid(), txt, null, null);
                    }
                }

                PWDebug.TraceOut();
            }
            catch (Exception ex)
            {
                PWDebug.ShowException(ex);
            }
        }

        /// <summary>
        /// Prints the whole project; the action's Tag is not read.
        /// </summary>
        private static void Action_PrintProject(clsAction action)
        {
            try
            {
                PWDebug.TraceIn();

                modUseCase.PrintProject();

                PWDebug.TraceOut();
            }
            catch (Exception ex)
            {
                PWDebug.ShowException(ex);
            }
        }

        /// <summary>
        /// Opens the properties window of the tagged node, the entry shown only when the node
        /// reported a Properties user interface.
        /// </summary>
        private static void Action_Poperties(clsAction action)
        {
            try
            {
                PWDebug.TraceIn();

                Tuple<clsQuaneVelApplication, IQuaneVelProjectNode, clsVMProjectView> tag = action.Tag as Tuple<clsQuaneVelApplication, IQuaneVelProjectNode, clsVMProjectView>;
                if (tag != null)
                {
                    modUseCase.ShowDevicePropertiesWindow(tag.Item2);
                }

                PWDebug.TraceOut();
            }
            catch (Exception ex)
            {
                PWDebug.ShowException(ex);
            }
        }

        /// <summary>
        /// Handles the root sort entry and works only on the application object from the tag.
        /// </summary>
        private static void Action_SortProjectView(clsAction action)
        {
            try
            {
                PWDebug.TraceIn();

                Tuple<clsQuaneVelApplication, IQuaneVelProjectNode, clsVMProjectView> tag = action.Tag as Tuple<clsQuaneVelApplication, IQuaneVelProjectNode, clsVMProjectView>;
                if (tag != null)
                {
                    tag.Item1.ProgramParameterProjectViewSort = tag.Item1.ProgramParameterProjectViewSort;
                }

                PWDebug.TraceOut();
            }
            catch (Exception ex)
            {
                PWDebug.ShowException(ex);
            }
        }

        /// <summary>
        /// Reads the tagged node from its device into the project, or every node listed in the view
        /// when the node is null.
        /// </summary>
        private static void Action_UploadProjectNode(clsAction action)
        {
            try
            {
                PWDebug.TraceIn();

                Tuple<clsQuaneVelApplication, IQuaneVelProjectNode, clsVMProjectView> tag = action.Tag as Tuple<clsQuaneVelApplication, IQuaneVelProjectNode, clsVMProjectView>;
                if (tag != null)
                {
                    IQuaneVelProjectNode node = tag.Item2;
                    if (node != null)
                    {
                        modUseCase.UploadDevice(node);
                    }
                    else
                    {
                        clsVMProjectView projview = tag.Item3;
                        List<IQuaneVelProjectNode> nodelist = new List<IQuaneVelProjectNode>();

                        foreach (clsVMNodeItem item in projview.NodeList)
                        {
                            nodelist.Add(item.ProjectNode);
                        }
                        modUseCase.UploadDeviceList( nodelist);
                    }
                }

                PWDebug.TraceOut();
            }
            catch (Exception ex)
            {
                PWDebug.ShowException(ex);
            }
        }

        /// <summary>
        /// Starts the device object's application for a catalogue admin entry, using the item's
        /// UiTyp and UiTypInfo; its tag pairs the device object with the item.
        /// </summary>
        private static void Action_PWDOMenu(clsAction action)
        {
            try
            {
                PWDebug.TraceIn();

                Tuple<IQuaneVelDeviceInt, QuaneVelMenuItem> tag = action.Tag as Tuple<IQuaneVelDeviceInt, QuaneVelMenuItem>;
                if (tag != null)
                {
                    tag.Item1.BeginStartApplication(tag.Item2.UiTyp, tag.Item2.UiTypInfo, null, null);
                }

                PWDebug.TraceOut();
            }
            catch (Exception ex)
            {
                PWDebug.ShowException(ex);
            }
        }

        /// <summary>
        /// Hands the clicked item back to the add-in wrapper that supplied it, as paired in the tag
        /// by AddAddinDeviceMenu, GetEPAList or GetDeviceCatalogueAdminFunctionList.
        /// </summary>
        private static void Action_AddinMenu(clsAction action)
        {
            try
            {
                PWDebug.TraceIn();

                Tuple<clsAddinWrapper, QuaneVelMenuItem> tag = action.Tag as Tuple<clsAddinWrapper, QuaneVelMenuItem>;
                if (tag != null)
                {
                    tag.Item1.Menu_Click(tag.Item2);
                }

                PWDebug.TraceOut();
            }
            catch (Exception ex)
            {
                PWDebug.ShowException(ex);
            }
        }

        #endregion
    }
}
