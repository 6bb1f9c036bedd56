using PWUtil.WPF.Windows;
using QuaneVel.Classes.ViewModel;

namespace QuaneVel.Windows
{
    /// <summary>
    /// Splash window shown while the core starts; shows the company text of clsVMStartup.
    /// </summary>
    public partial class wpfStartup : wndBaseWpf
    {
        public wpfStartup()
        {
            InitializeComponent();
            DataContext = new clsVMStartup();
        }
    }
}
