using System.Windows;
using PWUtil.WPF.Windows;

namespace QuaneVel.Windows
{
    /// <summary>
    /// Asks for a device's new tag name.
    /// </summary>
    public partial class wndSetTagname : wndBaseWpf
    {
        /// <summary>
        /// Returns true with the edited name in tagname when confirmed with OK; tagname is left
        /// unchanged otherwise.
        /// </summary>
        public static bool FactoryShowDialog(Window owner, ref string tagname)
        {
            var wnd = new wndSetTagname();
            wnd.Owner = owner;
            wnd.txtTagname.Text = tagname;
            wnd.txtTagname.SelectAll();
            bool result = wnd.ShowDialog() == true;
            if (result)
            {
                tagname = wnd.txtTagname.Text;
            }
            return result;
        }

        private wndSetTagname()
        {
            InitializeComponent();
            AddTranslateControl(this);
            AddTranslateControl(lblTagname);
            AddTranslateControl(btOK);
            AddTranslateControl(btCancel);
            SetLanguage(((QuaneVelNetWPF.App)Application.Current).MainLanguage);
        }

        private void btOK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
