using System.ComponentModel;

namespace QuaneVel.Classes.Data
{
    /// <summary>
    /// The columns of the device catalogue grids; a column's DataGridUtil.Name is the member name,
    /// the description the column's default caption.
    /// </summary>
    public enum enumCatalogueNodeColumn
    {
        [Description("Visible")]
        colVisible,
        [Description("Device")]
        colDevice,
        [Description("Vendor")]
        colVendor,
        [Description("Group")]
        colGroup,
        [Description("Type")]
        colType,
        [Description("Protocol")]
        colProtocol,
        [Description("Device version")]
        colDeviceVersion,
        [Description("FDT version")]
        colFDTVersion,
        [Description("DTM version")]
        colDTMVersion,
        [Description("Install state")]
        colInstallState
    }

    /// <summary>
    /// Whether a catalogue entry's driver is installed on this computer or only offered.
    /// </summary>
    public enum enumCatalogueNodeInstallState
    {
        Installed,
        InCloud
    }

    /// <summary>
    /// The state of a queued action (clsAsyncActionItem): not started, running, or ended (also
    /// after a cancel or a failure).
    /// </summary>
    public enum enumAsyncActionState
    {
        Idle,
        Running,
        Done
    }
}
