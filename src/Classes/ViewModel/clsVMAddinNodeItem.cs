/*
 * Presents one add-in as a grid row, mirroring its descriptor. IsChecked maps to AddinState 1 or
 * 0, and setting IsLoaded actually loads or unloads the add-in. The About and Options commands
 * show the add-in's modal UI through its wrapper. Support flags are read from the wrapper only
 * while the add-in is loaded and are false otherwise. State combines protection and load status,
 * and StateText is that value's enum description. MatchSearchText and MatchColumn let a list
 * filter rows by text or by column values.
 */
using System;
using System.Collections.Generic;
using PWUtil5;
using System.Windows.Input;
using PWID;
using QuaneVel.Properties;
using PWUtil.WPF.Classes.General;
using PWUtil.WPF.Classes.ViewModel;


namespace QuaneVel.Classes.ViewModel
{
    public class clsVMAddinNodeItem : clsVMGridRowItemBase
    {
        #region members
        /// <summary>
        /// Compared by MatchColumn for the load-at-start column.
        /// </summary>
        private bool m_IsChecked = false;
        private bool m_IsLoaded = false;
        private bool m_OptionsSupported = false;
        private bool m_AboutSupported = false;
        #endregion

        #region creator
        public clsVMAddinNodeItem(clsVMAddinManager addinmanager, clsAddinDesc addindesc)
        {
            this.AddinManager = addinmanager;
            AddinDesc = addindesc;
            // Any AddinState other than 1 counts as unchecked, while the setter writes back only 1
            // or 0.
            m_IsChecked = this.AddinDesc.AddinState == 1;
            m_IsLoaded = this.AddinDesc.Loaded;
            CommandOptions = new clsCommand(this.CommandOptions_Action);
            CommandAbout = new clsCommand(this.CommandAbout_Action);
            // Support flags are queried only for a loaded add-in; otherwise they keep their false
            // defaults.
            if (m_IsLoaded)
            {
                var wrap = this.AddinDesc.GetAddinWrapper();
                if (wrap != null)
                {
                    m_AboutSupported = wrap.UserInterfaceSupported(PWID.Enumerations.QuaneVelEnumUserinterfaceType.About, "");
                    m_OptionsSupported = wrap.UserInterfaceSupported(PWID.Enumerations.QuaneVelEnumUserinterfaceType.Options, "");
                }
            }
        }
        #endregion
        public clsVMAddinManager AddinManager { get; private set; }
        public clsAddinDesc AddinDesc { get; private set; }
        public string Caption
        {
            get
            {
                return this.AddinDesc.Name;
            }
        }
        public ICommand CommandAbout { get; private set; }
        public ICommand CommandOptions { get; private set; }
        public bool IsAboutDialogEnabled
        {
            get
            {
                return m_AboutSupported;
            }
        }
        public bool IsChecked
        {
            get
            {
                return m_IsChecked;
            }
            set
            {
                // Writes through to the descriptor and raises a change only when the value really
                // differs.
                if (m_IsChecked != value)
                {
                    m_IsChecked = value;
                    this.AddinDesc.AddinState = value ? 1 : 0;
                    OnPropertyChanged("IsChecked");
                }
            }
        }
        public bool IsLoaded
        {
            get
            {
                return m_IsLoaded;
            }
            set
            {
                if (m_IsLoaded != value)
                {
                    // The requested value is not stored directly; the new state is the outcome of
                    // LoadAddin or UnloadAddin. For example, setting true when LoadAddin returns
                    // false leaves IsLoaded false but still raises the notifications below.
                    if (m_IsLoaded)
                    {
                        // A true return from UnloadAddin leaves the item unloaded, and false keeps
                        // it loaded.
                        m_IsLoaded = !this.AddinDesc.UnloadAddin();
                    }
                    else
                    {
                        m_IsLoaded = this.AddinDesc.LoadAddin();
                    }
                    if (m_IsLoaded)
                    {
                        var wrap = this.AddinDesc.GetAddinWrapper();
                        if (wrap != null)
                        {
                            m_AboutSupported = wrap.UserInterfaceSupported(PWID.Enumerations.QuaneVelEnumUserinterfaceType.About, "");
                            m_OptionsSupported = wrap.UserInterfaceSupported(PWID.Enumerations.QuaneVelEnumUserinterfaceType.Options, "");
                        }
                        else
                        {
                            m_AboutSupported = false;
                            m_OptionsSupported = false;
                        }
                    }
                    else
                    {
                        m_AboutSupported = false;
                        m_OptionsSupported = false;
                    }
                    // State, StateText and both dialog flags derive from the load state and
                    // support flags, so all of them are announced together.
                    OnPropertyChanged("IsLoaded");
                    OnPropertyChanged("StateText");
                    OnPropertyChanged("State");
                    OnPropertyChanged("IsAboutDialogEnabled");
                    OnPropertyChanged("IsOptionsDialogEnabled");
                }
            }
        }
        public bool IsOptionsDialogEnabled
        {
            get
            {
                return m_OptionsSupported;
            }
        }
        public bool IsProtected
        {
            get
            {
                return this.AddinDesc.ProtectedFlag;
            }
        }
        /// <summary>
        /// Loaded and protected gives LoadedProtected, loaded and unprotected gives Loaded, and any
        /// unloaded add-in is NotLoaded whatever its protection.
        /// </summary>
        public enumAddinLoadState State
        {
            get
            {
                enumAddinLoadState ret = enumAddinLoadState.NotLoaded;
                if (this.IsProtected)
                {
                    if (this.IsLoaded)
                    {
                        ret = enumAddinLoadState.LoadedProtected;
                    }
                }
                else if (this.IsLoaded)
                {
                    ret = enumAddinLoadState.Loaded;
                }
                return ret;
            }
        }
        public string StateText
        {
            get
            {
                return EnumExtension.GetDescription(this.State);
            }
        }
        public string Vendor
        {
            get
            {
                return AddinDesc.Manufacturer;
            }
        }
        /// <summary>
        /// A null column searches caption then vendor. Matching is a case-insensitive substring
        /// test, so an empty search text matches every row, and any other column gives false.
        /// </summary>
        public bool MatchSearchText(enumAddinNodeColumn? column, string searchtext)
        {
            bool bret = false;
            if ((column == null) || (column == enumAddinNodeColumn.ColumnAddin))
            {
                if (this.Caption.IndexOf(searchtext, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    bret = true;
                }
            }
            if (!bret && ((column == null) || (column == enumAddinNodeColumn.ColumnVendor)))
            {
                if (this.Vendor.IndexOf(searchtext, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    bret = true;
                }
            }
            return bret;
        }
        /// <summary>
        /// Only the load-at-start, state and vendor columns can match, and every other column
        /// returns false. Contains uses Equals, so entries must be of the same type as the value.
        /// For example, a list holding true matches every checked row.
        /// </summary>
        public bool MatchColumn(enumAddinNodeColumn column, List<object> filterlist)
        {
            bool bret = false;
            object valueobj = null;

            switch (column)
            {
                case enumAddinNodeColumn.ColumnLoadAtStart:
                    valueobj = this.IsChecked;
                    break;
                case enumAddinNodeColumn.ColumnState:
                    valueobj = this.State;
                    break;
                case enumAddinNodeColumn.ColumnVendor:
                    valueobj = this.Vendor;
                    break;
            }
            // --- match filter
            if (valueobj != null)
            {
                if (filterlist.Contains(valueobj))
                {
                    bret = true;
                }
            }
            return bret;
        }

        /// <summary>
        /// Opens the add-in's modal About UI when a wrapper is available. Any exception goes to
        /// PWDebug.ShowException instead of reaching the command's caller.
        /// </summary>
        private void CommandAbout_Action(object parameter)
        {
            try
            {
                PWDebug.TraceIn();
                var wrap = this.AddinDesc.GetAddinWrapper();
                if (wrap != null)
                {
                    wrap.ShowModalUI(PWID.Enumerations.QuaneVelEnumUserinterfaceType.About, "");
                }
                PWDebug.TraceOut();
            }
            catch (Exception ex)
            {
                PWDebug.ShowException(ex);
            }
        }
        /// <summary>
        /// Same as the About command, but shows the add-in's Options UI.
        /// </summary>
        private void CommandOptions_Action(object parameter)
        {
            try
            {
                PWDebug.TraceIn();
                var wrap = this.AddinDesc.GetAddinWrapper();
                if (wrap != null)
                {
                    wrap.ShowModalUI(PWID.Enumerations.QuaneVelEnumUserinterfaceType.Options, "");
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
