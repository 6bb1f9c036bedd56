using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PWID.Classes;
using PWID.Enumerations;
using PWID.Intern.Interfaces;
using PWID.Interfaces;
using PWUtil5;
using QuaneVel.Classes.Helper;
using QuaneVel.Interfaces;
using QuaneVelNetWPF;

namespace QuaneVel.Classes.Data
{
    /// <summary>
    /// The device use cases of the project tree (connect, disconnect, load from and store to the
    /// device, remove, print, properties) and the device menus and user interface information they
    /// need. The work is done by the core, which lists a failure in the message list; a list of
    /// nodes is worked off one node after the other in the queued-actions dialog.
    /// </summary>
    public static class modUseCase
    {
        private const string CLNGSECTION = "modUseCase";

        private static clsQuaneVelApplication PWApp
        {
            get { return ((App)System.Windows.Application.Current).PWApp; }
        }

        /// <summary>
        /// The menu of the given type that the node's device driver offers; null when it has none.
        /// </summary>
        public static ReadOnlyCollection<QuaneVelMenuItem> GetMenu(IQuaneVelProjectNode node, QuaneVelEnumMenuTyp menutyp)
        {
            ReadOnlyCollection<QuaneVelMenuItem> ret = null;
            IQuaneVelDeviceInt device = ((IQuaneVelProjectNodeInt)node).DeviceObject;
            IAsyncResult ar = device.BeginGetMenu(menutyp, node, null, null);
            if (ar != null)
            {
                ret = device.EndGetMenu(ar);
            }
            return ret;
        }

        /// <summary>
        /// The prog id ("assembly|class") of the control the source shows for the user interface,
        /// or "" when it has none. windowtyp receives the display type, and modal whether the
        /// source wants the interface shown as a modal window.
        /// </summary>
        public static string GetUserInterfaceProgId(IQuaneVelDescriptor source, QuaneVelEnumUserinterfaceType uityp, string uitypinfo, ref QuaneVelEnumWindowDisplayTyp windowtyp, ref bool modal)
        {
            string ret = "";
            QuaneVelUserInterfaceInformation info = clsQuaneVelHelpers.GetControlInformation(source, uityp, uitypinfo);
            if (info != null)
            {
                windowtyp = info.WindowDisplayType;
                modal = (windowtyp == QuaneVelEnumWindowDisplayTyp.Modal) || (windowtyp == QuaneVelEnumWindowDisplayTyp.ModalMaximized);
                ret = info.ProgId ?? "";
            }
            return ret;
        }

        public static void ConnectDevice(clsPWPO pwpo, IQuaneVelProjectNode node)
        {
            pwpo.Action.BeginConnectProjectNode(clsGuid.GetGuid(false), node, null, null);
        }

        /// <summary>
        /// Connects the offline nodes in the given (tree) order, so a parent is online before its
        /// children.
        /// </summary>
        public static void ConnectDeviceList(clsPWPO pwpo, List<IQuaneVelProjectNode> nodelist)
        {
            RunList(pwpo, enumItemText.MultiSelectConnectDevices, nodelist.Where(node => node.OnlineState == QuaneVelEnumNodeOnlineState.Offline), pwpo.Action.BeginConnectProjectNode);
        }

        public static void DisconnectDevice(clsPWPO pwpo, IQuaneVelProjectNode node)
        {
            pwpo.Action.BeginDisconnectProjectNode(clsGuid.GetGuid(false), node, null, null);
        }

        /// <summary>
        /// Disconnects the online nodes in reverse (tree) order, so children go offline before
        /// their parent.
        /// </summary>
        public static void DisconnectDeviceList(clsPWPO pwpo, List<IQuaneVelProjectNode> nodelist)
        {
            RunList(pwpo, enumItemText.MultiSelectDisconnectDevices, nodelist.Where(node => node.OnlineState != QuaneVelEnumNodeOnlineState.Offline).Reverse(), pwpo.Action.BeginDisconnectProjectNode);
        }

        /// <summary>
        /// Loads the parameters of the device into the project.
        /// </summary>
        public static void UploadDevice(IQuaneVelProjectNode node)
        {
            PWApp.PWPO.Action.BeginUploadProjectNode(clsGuid.GetGuid(false), node, null, null);
        }

        public static void UploadDeviceList(List<IQuaneVelProjectNode> nodelist)
        {
            RunList(PWApp.PWPO, enumItemText.MultiSelectUploadDevices, nodelist, PWApp.PWPO.Action.BeginUploadProjectNode);
        }

        /// <summary>
        /// Stores the project's parameters into the device; with ask the user confirms first.
        /// </summary>
        public static void DownloadDevice(IQuaneVelProjectNode node, bool ask)
        {
            if (!ask || Confirm("MsgDownloadDevice", "Store the parameters of \"%s1\" to the device?", node.Tagname))
            {
                PWApp.PWPO.Action.BeginDownloadProjectNode(clsGuid.GetGuid(false), node, null, null);
            }
        }

        public static void DownloadDeviceList(List<IQuaneVelProjectNode> nodelist)
        {
            if (Confirm("MsgDownloadDevices", "Store the parameters of %s1 device(s) to the devices?", nodelist.Count.ToString()))
            {
                RunList(PWApp.PWPO, enumItemText.MultiSelectDownloadDevices, nodelist, PWApp.PWPO.Action.BeginDownloadProjectNode);
            }
        }

        /// <summary>
        /// Removes the node with its sub nodes from the project; with ask the user confirms first.
        /// </summary>
        public static void DeleteDevice(IQuaneVelProjectNode node, bool ask)
        {
            if (!ask || Confirm("MsgDeleteDevice", "Remove \"%s1\" and its sub devices from the project?", node.Tagname))
            {
                PWApp.PWPO.Action.BeginDeleteProjectNode(clsGuid.GetGuid(false), node, null, null);
            }
        }

        /// <summary>
        /// A node below another listed node goes with that node, so it is not removed on its own.
        /// </summary>
        public static void DeleteDeviceList(List<IQuaneVelProjectNode> nodelist)
        {
            if (Confirm("MsgDeleteDevices", "Remove %s1 device(s) and their sub devices from the project?", nodelist.Count.ToString()))
            {
                HashSet<IQuaneVelProjectNode> below = new HashSet<IQuaneVelProjectNode>();
                foreach (IQuaneVelProjectNode node in nodelist)
                {
                    AddDescendants(node, below);
                }
                RunList(PWApp.PWPO, enumItemText.MultiSelectRemoveDevices, nodelist.Where(node => !below.Contains(node)), PWApp.PWPO.Action.BeginDeleteProjectNode);
            }
        }

        /// <summary>
        /// Runs the print function (uityp, uitypinfo of the driver's print menu) for the node.
        /// </summary>
        public static void DevicePrint(IQuaneVelProjectNode node, QuaneVelEnumUserinterfaceType uityp, string uitypinfo)
        {
            PWApp.PWPO.Action.DoProjectNodeAction(clsGuid.GetGuid(false), node, uityp, uitypinfo);
        }

        /// <summary>
        /// Prints the whole project through the print control; no node means the project.
        /// </summary>
        public static void PrintProject()
        {
            PWApp.PWPO.Action.DoProjectNodeAction(clsGuid.GetGuid(false), null, QuaneVelEnumUserinterfaceType.print_control, "");
        }

        /// <summary>
        /// Shows the properties dialog of the node's driver modally.
        /// </summary>
        public static void ShowDevicePropertiesWindow(IQuaneVelProjectNode node)
        {
            AsyncActionHelper.ShowModalWindow(PWApp.PWPO, node, QuaneVelEnumUserinterfaceType.Properties, "");
        }

        private static void AddDescendants(IQuaneVelProjectNode node, HashSet<IQuaneVelProjectNode> below)
        {
            foreach (IQuaneVelProjectNode child in node.Children)
            {
                if (below.Add(child))
                {
                    AddDescendants(child, below);
                }
            }
        }

        private static bool Confirm(string key, string deftext, string fillitem)
        {
            App app = (App)System.Windows.Application.Current;
            string text = app.MainLanguage.GetString(CLNGSECTION, key, deftext, new string[] { fillitem });
            return app.MessageBox(text, enumMsgBoxButtons.YesNo) == enumMsgBoxResult.Yes;
        }

        /// <summary>
        /// Works the nodes off one after the other in the queued-actions dialog, which shows each
        /// node's state and can be cancelled; the core lists a failed node in the message list.
        /// </summary>
        private static void RunList(clsPWPO pwpo, enumItemText title, IEnumerable<IQuaneVelProjectNode> nodes, Func<string, IQuaneVelProjectNode, AsyncCallback, object, IAsyncResult> beginaction)
        {
            List<IQuaneVelProjectNode> nodelist = nodes.ToList();
            if (nodelist.Count > 0)
            {
                pwpo.Action.QueueProjectNodeActions(((App)System.Windows.Application.Current).GetString(title), nodelist, beginaction);
            }
        }
    }
}
