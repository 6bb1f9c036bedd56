using System.ComponentModel;

namespace QuaneVel.Classes.ViewModel
{
    /// <summary>
    /// The columns of the add-in manager's grid; a column's DataGridUtil.Name is the member name,
    /// the description the column's default caption.
    /// </summary>
    public enum enumAddinNodeColumn
    {
        [Description("Load at start")]
        ColumnLoadAtStart,
        [Description("Addin")]
        ColumnAddin,
        [Description("Vendor")]
        ColumnVendor,
        [Description("State")]
        ColumnState
    }

    /// <summary>
    /// Whether an add-in is loaded; a protected add-in cannot be unloaded. The description is the
    /// state's default text.
    /// </summary>
    public enum enumAddinLoadState
    {
        [Description("not loaded")]
        NotLoaded,
        [Description("loaded")]
        Loaded,
        [Description("loaded / protected")]
        LoadedProtected
    }
}
