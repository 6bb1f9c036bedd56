/*
 * Wraps one catalogue node as a data grid row, exposing its name, vendor, group, versions,
 * protocols and derived type as columns. Rows answer the grid's text search through
 * MatchSearchText and its column filters through MatchColumn, both built on the same column
 * properties. The Visible check box is edited locally in IsChecked and only written back to the
 * node when SaveVisible is called. A per-row popup command offers an Info action that opens the
 * node's device description in a modal window.
 */
using PWID.Interfaces;
using System;
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows.Input;
using PWID.Enumerations;
using PWID.Classes;
using System.Windows.Controls;
using System.Windows;

namespace QuaneVel.Classes.Data
{
    public class clsVMCatalogueNodeItem : PWUtil.WPF.Classes.ViewModel.clsVMGridRowItemBase
    {
        /// <summary>
        /// The constructor replaces this starting value, so each row built from a node starts as
        /// Installed until InstallState is set.
        /// </summary>
        private enumCatalogueNodeInstallState m_InstallState = enumCatalogueNodeInstallState.InCloud;
        /// <summary>
        /// Holds the edited Visible state, which can differ from CatalogueNode.Visible until
        /// SaveVisible writes it back.
        /// </summary>
        private bool m_IsChecked = false;

        /// <summary>
        /// Caches the converted icon so the native icon handle is converted at most once per row.
        /// </summary>
        private System.Windows.Media.ImageSource m_ImageSource;

        public clsVMCatalogueNodeItem(IQuaneVelCatalogueNode catnode)
        {
            CatalogueNode = catnode;
            m_IsChecked = catnode.Visible;
            m_InstallState = enumCatalogueNodeInstallState.Installed;

            CommandPopup = new PWUtil.WPF.Classes.General.clsCommand(CommandPopup_Action);

            // Rows are read-only unless the current user has the EdDMSEdit role flag.
            IsReadOnly = (!((System.Windows.Application.Current as QuaneVelNetWPF.App).PWApp.UserRoleFlag(PWID.Enumerations.QuaneVelEnumUserRole.EdDMSEdit)));
        }
        public IQuaneVelCatalogueNode CatalogueNode { get; private set; }
        public string Caption
        {
            get
            {
                return CatalogueNode.Name;
            }
        }
        public ICommand CommandPopup { get; private set; }
        public ImageSource DeviceIcon
        {
            get
            {
                // If the node has no icon the cache stays null, so the conversion is tried again
                // on the next read.
                if (m_ImageSource == null)
                {
                    if ((CatalogueNode.Icon != null))
                    {
                        m_ImageSource = System.Windows.Interop.Imaging.CreateBitmapSourceFromHIcon(CatalogueNode.Icon.Handle, Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
                        // Freezing makes the bitmap immutable, which lets WPF share it across
                        // threads.
                        m_ImageSource.Freeze();
                    }
                }
                return m_ImageSource;
            }
        }
        public enumCatalogueNodeInstallState InstallState
        {
            get
            {
                return m_InstallState;
            }
            set
            {
                if ((m_InstallState != value))
                {
                    m_InstallState = value;
                    this.OnPropertyChanged("InstallState");
                }
            }
        }
        public string Protocol
        {
            get
            {
                // Joins required protocols with "; ", then adds " - " and the supported protocols
                // joined the same way. For example, required A and B with supported C give "A; B -
                // C", and no required but supported C and D give "C; D".
                string result = "";

                foreach (var item in this.CatalogueNode.RequiredProtocols)
                {
                    if (result != "")
                    {
                        result += "; ";
                    }
                    result += item.Name;
                }
                if ((this.CatalogueNode.SupportedProtocols.Count > 0))
                {
                    // The separator is only written when required protocols were already added, so
                    // it never leads the string.
                    if (result != "")
                    {
                        result += " - ";
                    }
                    string supported = "";
                    foreach (var item in this.CatalogueNode.SupportedProtocols)
                    {
                        if (supported != "")
                        {
                            supported += "; ";
                        }
                        supported += item.Name;
                    }
                    result += supported;
                }

                return result;
            }
        }
        public string Vendor
        {
            get
            {
                return CatalogueNode.Vendor;
            }
        }
        #region "Cols"
        public bool IsChecked
        {
            get
            {
                return m_IsChecked;
            }
            set
            {
                if (m_IsChecked != value)
                {
                    m_IsChecked = value;
                    this.OnPropertyChanged("IsChecked");
                }
            }
        }
        public string Group
        {
            get
            {
                return CatalogueNode.Group;
            }
        }
        public string DeviceVersion
        {
            get
            {
                return PWUtil5.QuaneVelCatalogueNodeExtensions.DeviceTypeVersionDisplayString(CatalogueNode);
            }
        }
        public string FDTVersion
        {
            get
            {
                return CatalogueNode.SpecVersion;
            }
        }
        public string DTMVersion
        {
            get
            {
                return PWUtil5.QuaneVelCatalogueNodeExtensions.DTMVersionDisplayString(CatalogueNode);
            }
        }
        public string Type
        {
            get
            {
                string result = "";
                QuaneVelNetWPF.App app = (System.Windows.Application.Current as QuaneVelNetWPF.App);
                // Supported plus required protocols makes a gateway, supported only makes a
                // communication DTM, and no supported protocols makes a device, whatever the
                // required list holds.
                if ((CatalogueNode.SupportedProtocols.Count > 0))
                {
                    if ((CatalogueNode.RequiredProtocols.Count > 0))
                    {
                        result = app.GetString(QuaneVelNetWPF.enumItemText.DtmTypeGateway);
                    }
                    else
                    {
                        result = app.GetString(QuaneVelNetWPF.enumItemText.DtmTypeCommunication);
                    }
                }
                else
                {
                    result = app.GetString(QuaneVelNetWPF.enumItemText.DtmTypeDevice);
                }
                return result;
            }
        }
        #endregion "Cols"
        public DateTime? LastAddedTime
        {
            get
            {
                // Throws if the node does not implement IQuaneVelCatalogueNode2.
                return (CatalogueNode as IQuaneVelCatalogueNode2).LastAdded;
            }
        }
        public string LastAddedTimeSpanStr
        {
            get
            {
                return (System.Windows.Application.Current as QuaneVelNetWPF.App).GetTimeSpanStr(LastAddedTime);
            }
        }
        public bool MatchSearchText(enumCatalogueNodeColumn? column, string searchtext)
        {
            // A null column searches every listed column and returns on the first hit. The match
            // is a case-insensitive substring test, so an empty search text matches every row
            // because IndexOf of "" returns 0. Type, visibility and install state are never
            // searched.
            bool result = false;
            if ((column == null || column == enumCatalogueNodeColumn.colDevice))
            {
                if ((Caption.IndexOf(searchtext, StringComparison.OrdinalIgnoreCase) >= 0))
                {
                    return true;
                }
            }

            if ((column == null || column == enumCatalogueNodeColumn.colVendor))
            {
                if ((Vendor.IndexOf(searchtext, StringComparison.OrdinalIgnoreCase) >= 0))
                {
                    return true;
                }
            }
            if ((column == null || column == enumCatalogueNodeColumn.colGroup))
            {
                if ((Group.IndexOf(searchtext, StringComparison.OrdinalIgnoreCase) >= 0))
                {
                    return true;
                }
            }
            if ((column == null || column == enumCatalogueNodeColumn.colDeviceVersion))
            {
                if ((DeviceVersion.IndexOf(searchtext, StringComparison.OrdinalIgnoreCase) >= 0))
                {
                    return true;
                }
            }
            if ((column == null || column == enumCatalogueNodeColumn.colFDTVersion))
            {
                if ((FDTVersion.IndexOf(searchtext, StringComparison.OrdinalIgnoreCase) >= 0))
                {
                    return true;
                }
            }
            if ((column == null || column == enumCatalogueNodeColumn.colDTMVersion))
            {
                if ((DTMVersion.IndexOf(searchtext, StringComparison.OrdinalIgnoreCase) >= 0))
                {
                    return true;
                }
            }
            if ((column == null || column == enumCatalogueNodeColumn.colProtocol))
            {
                if ((Protocol.IndexOf(searchtext, StringComparison.OrdinalIgnoreCase) >= 0))
                {
                    result = true;
                }
            }

            return result;
        }
        public bool MatchColumn(enumCatalogueNodeColumn column, List<object> filterlist)
        {
            // Protocol matches by name in either list, and the other columns compare the boxed
            // property value with Contains, which uses Equals. The filter list must therefore hold
            // values of the same type, for example bools for colVisible and enum values for
            // colInstallState. Any column not handled here, such as colDevice or colDTMVersion,
            // leaves the result false.
            bool bResult = false;
            object oCmp = null;
            switch (column)
            {
                case enumCatalogueNodeColumn.colProtocol:
                    foreach (var item in CatalogueNode.RequiredProtocols)
                    {
                        if (filterlist.Contains(item.Name))
                        {
                            bResult = true;
                            break;
                        }
                    }
                    if (!bResult)
                    {
                        foreach (var item in CatalogueNode.SupportedProtocols)
                        {
                            if (filterlist.Contains(item.Name))
                            {
                                bResult = true;
                                break;
                            }
                        }
                    }
                    break;
                case enumCatalogueNodeColumn.colVisible:
                    oCmp = IsChecked;
                    break;
                case enumCatalogueNodeColumn.colFDTVersion:
                    oCmp = FDTVersion;
                    break;
                case enumCatalogueNodeColumn.colGroup:
                    oCmp = Group;
                    break;
                case enumCatalogueNodeColumn.colVendor:
                    oCmp = Vendor;
                    break;
                case enumCatalogueNodeColumn.colType:
                    oCmp = Type;
                    break;
                case enumCatalogueNodeColumn.colInstallState:
                    oCmp = InstallState;
                    break;
            }

            // A null property value, such as a missing vendor, never matches a filter.
            if ((oCmp != null))
            {
                if (filterlist.Contains(oCmp))
                {
                    bResult = true;
                }
            }

            return bResult;
        }

        public bool SaveVisible()
        {
            bool bResult = false;

            // Returns true only when IsChecked differs from the node, meaning a change was
            // requested. It still returns true if BeginSetVisible gives no async result and
            // EndSetVisible is skipped.
            if (IsChecked != CatalogueNode.Visible)
            {
                bResult = true;

                // Each call passes a new GUID, and EndSetVisible blocks until the node has applied
                // the change.
                var ar = CatalogueNode.BeginSetVisible(PWUtil5.clsGuid.GetGuid(false), IsChecked, null, null);
                if ((ar != null))
                {
                    CatalogueNode.EndSetVisible(ar);
                }
            }

            return bResult;
        }
        private void CommandPopup_Action(object parameter)
        {
            try
            {
                PWUtil5.PWDebug.TraceIn();
                // The command parameter is the element the menu anchors to; without a UIElement no
                // menu is shown.
                UIElement control = (parameter as UIElement);
                if (control != null)
                {
                    ContextMenu popup = new ContextMenu();
                    PWUtil.WPF.Classes.Action.clsAction action = new PWUtil.WPF.Classes.Action.clsAction("btInfo", "Info", "", Action_Info, true);
                    popup.Items.Add(action.GetMenuItem());
                    if (popup.Items.Count > 0)
                    {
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
        private void Action_Info(PWUtil.WPF.Classes.Action.clsAction action)
        {
            try
            {
                PWUtil5.PWDebug.TraceIn();
                PWUtil5.AsyncActionHelper.ShowModalWindow(((System.Windows.Application.Current as QuaneVelNetWPF.App).PWApp.PWPO), CatalogueNode, QuaneVelEnumUserinterfaceType.DeviceDescription, "", null);
                PWUtil5.PWDebug.TraceOut();
            }
            catch (Exception ex)
            {
                PWUtil5.PWDebug.ShowException(ex);
            }
        }

    }
}
