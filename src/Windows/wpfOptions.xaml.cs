using System.Windows;
using System.Windows.Controls;
using PWUtil.WPF.Classes.General;
using PWUtil.WPF.Windows;
using QuaneVel.Classes.ViewModel;

namespace QuaneVel.Windows
{
    /// <summary>
    /// Options dialog on clsVMOptions. Choosing a language previews it in this window; Save
    /// stores the options (the core then switches the language of the main window).
    /// </summary>
    public partial class wpfOptions : wndBaseWpf
    {
        private readonly clsVMOptions m_Viewmodel;
        private int m_SortIndex = -1;

        public static bool FactoryShowDialog(Window owner)
        {
            var wnd = new wpfOptions();
            wnd.Owner = owner;
            bool result = wnd.ShowDialog() == true;
            if (owner != null) clsWPFWindowHelper.BringWindowToFront(owner);
            return result;
        }

        private wpfOptions()
        {
            InitializeComponent();
            AddTranslateControl(this);
            AddTranslateControl(lblLanguage);
            AddTranslateControl(lblProjectViewSort);
            AddTranslateControl(chkSingleInstance);
            AddTranslateControl(chkShowError);
            AddTranslateControl(chkUseExternalCatalogueScanner);
            AddTranslateControl(btSave);
            AddTranslateControl(btCancel);
            SetLanguage(((QuaneVelNetWPF.App)Application.Current).MainLanguage);
            m_Viewmodel = new clsVMOptions(language =>
            {
                SetLanguage(language);
                // The preview rebuilds the sort list in the new language; the same entry stays chosen.
                cbProjectViewSort.SelectedIndex = m_SortIndex;
            });
            DataContext = m_Viewmodel;
        }

        private void cbProjectViewSort_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cbProjectViewSort.SelectedIndex >= 0)
            {
                m_SortIndex = cbProjectViewSort.SelectedIndex;
            }
        }

        private void btSave_Click(object sender, RoutedEventArgs e)
        {
            m_Viewmodel.CommandSave.Execute(null);
            DialogResult = true;
        }
    }
}
