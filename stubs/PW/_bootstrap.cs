namespace PWUtil.WPF.Controls { public class ctrlBaseWpf : System.Windows.Controls.UserControl { } public class ctrlSearch : System.Windows.Controls.UserControl { } }
namespace PWUtil.WPF.Windows { public class wndBaseWpf : System.Windows.Window { } }
namespace PWUtil.WPF.Classes.GridControl { public class EnhancedDataGrid : System.Windows.Controls.DataGrid { } }
