namespace PWUtil.WPF.Controls { public class ctrlBaseWpf : System.Windows.Controls.UserControl { } }
namespace PWUtil.WPF.Windows { public class wndBaseWpf : System.Windows.Window { } }
