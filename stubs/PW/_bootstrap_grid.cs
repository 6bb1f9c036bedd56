namespace PWUtil.WPF.Controls { public class ctrlSearch : System.Windows.Controls.UserControl { } }
namespace PWUtil.WPF.Classes.GridControl { public class EnhancedDataGrid : System.Windows.Controls.DataGrid { } }
