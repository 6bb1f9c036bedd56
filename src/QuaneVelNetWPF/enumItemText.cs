/*
 * Defines a single enum whose members tag short English UI strings through
 * System.ComponentModel.DescriptionAttribute, one attribute per member. The strings are grouped by
 * name prefix: relative-time phrases, column popup actions, add-in load states, catalogue install
 * states, DTM types, device and multi-select menu entries, and two confirmation questions. Every
 * member has an explicit number, running 0 to 62 without gaps.
 */
namespace QuaneVelNetWPF {
  /// <summary>
  /// Values are set explicitly, so reordering lines does not renumber anything, but changing a
  /// number alters any stored or compared integer. A zero-initialised field of this type reads as
  /// TimeOneSecondAgo, because it is the member with value 0.
  /// </summary>
  public enum enumItemText {
    /// <summary>
    /// Each time unit has a singular entry and a plural entry, for example 2 "one minute ago" and 3
    /// "minutes ago". Neither string carries the count, so any number must be added by whoever
    /// formats it.
    /// </summary>
    [System.ComponentModel.Description("one second ago")]
    TimeOneSecondAgo = 0,
    [System.ComponentModel.Description("seconds ago")]
    TimeSecondsAgo = 1,
    [System.ComponentModel.Description("one minute ago")]
    TimeOneMinuteAgo = 2,
    [System.ComponentModel.Description("minutes ago")]
    TimeMinutesAgo = 3,
    [System.ComponentModel.Description("one hour ago")]
    TimeOneHourAgo = 4,
    [System.ComponentModel.Description("hours ago")]
    TimeHoursAgo = 5,
    /// <summary>
    /// The day unit uses "yesterday" instead of a "one day ago" form.
    /// </summary>
    [System.ComponentModel.Description("yesterday")]
    TimeYesterday = 6,
    [System.ComponentModel.Description("days ago")]
    TimeDaysAgo = 7,
    [System.ComponentModel.Description("one month ago")]
    TimeOneMonthAgo = 8,
    [System.ComponentModel.Description("months ago")]
    TimeMonthsAgo = 9,
    [System.ComponentModel.Description("one year ago")]
    TimeOneYearAgo = 10,
    [System.ComponentModel.Description("years ago")]
    TimeYearsAgo = 11,
    [System.ComponentModel.Description("Reset filter")]
    ColumnPopupResetFilter = 12,
    [System.ComponentModel.Description("Ascending")]
    ColumnPopupAscending = 13,
    [System.ComponentModel.Description("Descending")]
    ColumnPopupDescending = 14,
    [System.ComponentModel.Description("Set search filter")]
    ColumnPopupSetSearchFilter = 15,
    /// <summary>
    /// The same text appears again at 59 and 60 under MultiSelect, so mapping description text back
    /// to a member is not unique.
    /// </summary>
    [System.ComponentModel.Description("Select all")]
    ColumnPopupSelectAll = 16,
    [System.ComponentModel.Description("Unselect all")]
    ColumnPopupUnselectAll = 17,
    [System.ComponentModel.Description("load at start")]
    AddinLoadAtStart = 18,
    [System.ComponentModel.Description("not load at start")]
    AddinNotLoadAtStart = 19,
    /// <summary>
    /// The four add-in states 20 to 23 cover loaded or not loaded, each with or without protection,
    /// one member per combination.
    /// </summary>
    [System.ComponentModel.Description("loaded")]
    AddinLoadStateLoaded = 20,
    [System.ComponentModel.Description("loaded / protected")]
    AddinLoadStateLoadedProtected = 21,
    [System.ComponentModel.Description("not loaded")]
    AddinLoadStateNotLoaded = 22,
    [System.ComponentModel.Description("not loaded / protected")]
    AddinLoadStateNotLoadedProtected = 23,
    /// <summary>
    /// The angle brackets are part of the literal description text.
    /// </summary>
    [System.ComponentModel.Description("<Empty>")]
    EmptySearchItem = 24,
    [System.ComponentModel.Description("Selected")]
    Selected = 25,
    [System.ComponentModel.Description("Not selected")]
    NotSelected = 26,
    [System.ComponentModel.Description("installed")]
    CatalogueNodeInstallStateInstalled = 27,
    [System.ComponentModel.Description("not installed")]
    CatalogueNodeInstallStateNotInstalled = 28,
    [System.ComponentModel.Description("in cloud")]
    CatalogueNodeInstallStateInCloud = 29,
    [System.ComponentModel.Description("Gateway")]
    DtmTypeGateway = 30,
    [System.ComponentModel.Description("Communication")]
    DtmTypeCommunication = 31,
    [System.ComponentModel.Description("Device")]
    DtmTypeDevice = 32,
    [System.ComponentModel.Description("Add device")]
    DeviceMenuAdd = 33,
    [System.ComponentModel.Description("Remove device")]
    DeviceMenuDelete = 34,
    [System.ComponentModel.Description("Remove all devices")]
    DeviceMenuDeleteAll = 35,
    [System.ComponentModel.Description("Select multiple devices")]
    DeviceMenuSelectMultiple = 36,
    [System.ComponentModel.Description("Exchange device")]
    DeviceMenuExchange = 37,
    [System.ComponentModel.Description("Rename")]
    DeviceMenuRename = 38,
    [System.ComponentModel.Description("Connect")]
    DeviceMenuConnect = 39,
    [System.ComponentModel.Description("Disconnect")]
    DeviceMenuDisconnect = 40,
    [System.ComponentModel.Description("Load from devices")]
    DeviceMenuReadAllDevice = 41,
    [System.ComponentModel.Description("Store to devices")]
    DeviceMenuWriteAllDevice = 42,
    [System.ComponentModel.Description("Load from device")]
    DeviceMenuReadDevice = 43,
    [System.ComponentModel.Description("Store to device")]
    DeviceMenuWriteDevice = 44,
    [System.ComponentModel.Description("Print")]
    DeviceMenuPrint = 45,
    [System.ComponentModel.Description("Print project")]
    DeviceMenuPrintProject = 46,
    [System.ComponentModel.Description("Additional functions")]
    DeviceMenuAdditionalFunc = 47,
    [System.ComponentModel.Description("Properties")]
    DeviceMenuProperties = 48,
    /// <summary>
    /// The literal token %s1 stays in the string, since DescriptionAttribute stores the text
    /// without substituting anything.
    /// </summary>
    [System.ComponentModel.Description("Refresh project view sort (%s1)")]
    DeviceMenuSortProjectView = 49,
    [System.ComponentModel.Description("Copy")]
    DeviceMenuCopyNode = 50,
    [System.ComponentModel.Description("Paste")]
    DeviceMenuPasteNode = 51,
    [System.ComponentModel.Description("No devices selected")]
    MultiSelectNoDevicesSelected = 52,
    /// <summary>
    /// Holds two tokens, %s1 and %s2, left as literal text by the attribute.
    /// </summary>
    [System.ComponentModel.Description("%s1 of %s2 device(s) selected")]
    MultiSelectNumberOfSelectedDevices = 53,
    [System.ComponentModel.Description("Remove device(s)")]
    MultiSelectRemoveDevices = 54,
    [System.ComponentModel.Description("Connect device(s)")]
    MultiSelectConnectDevices = 55,
    [System.ComponentModel.Description("Disconnect device(s)")]
    MultiSelectDisconnectDevices = 56,
    [System.ComponentModel.Description("Load from device(s)")]
    MultiSelectUploadDevices = 57,
    [System.ComponentModel.Description("Store to device(s)")]
    MultiSelectDownloadDevices = 58,
    [System.ComponentModel.Description("Select all")]
    MultiSelectSelectAll = 59,
    [System.ComponentModel.Description("Unselect all")]
    MultiSelectUnselectAll = 60,
    /// <summary>
    /// Written as a yes/no question, like 62, so the text reads as a confirmation prompt.
    /// </summary>
    [System.ComponentModel.Description("Currently diagnosis is active, connect is only possible, if diagnosis is stopped. Stop diagnosis now?")]
    MsgConnectStopDiagnosis = 61,
    [System.ComponentModel.Description("Refresh device catalogue?")]
    MsgRefreshDeviceCatalogue = 62
  }
}
