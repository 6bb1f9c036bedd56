using System;
using System.Windows;
using PWUtil.WPF.Classes.General;
using PWUtil.WPF.Windows;
using QuaneVel.Classes.ViewModel;

namespace QuaneVel.Windows
{
    /// <summary>
    /// Add-in manager on clsVMAddinManager: the add-in list with search, column menus, load at
    /// start, load/unload and the add-ins' About and Options dialogs.
    /// </summary>
    public partial class wpfAddinManager : wndBaseWpf
    {
        private readonly clsVMAddinManager m_Viewmodel = new clsVMAddinManager();

        public static void FactoryShowDialog(Window owner)
        {
            var wnd = new wpfAddinManager();
            wnd.Owner = owner;
            try
            {
                wnd.ShowDialog();
            }
            finally
            {
                wnd.m_Viewmodel.Dispose();
            }
            if (owner != null) clsWPFWindowHelper.BringWindowToFront(owner);
        }

        private wpfAddinManager()
        {
            InitializeComponent();
            AddTranslateControl(this);
            AddTranslateControl(ctrlSearch);
            AddTranslateControl(gridData);
            AddTranslateControl(btClose);
            SetLanguage(((QuaneVelNetWPF.App)Application.Current).MainLanguage);
            DataContext = m_Viewmodel;
        }

        /// <summary>
        /// The list is loaded once the window is on screen; the search box is connected after it,
        /// so its first search runs over the loaded list.
        /// </summary>
        protected override void OnContentRendered(EventArgs e)
        {
            base.OnContentRendered(e);
            m_Viewmodel.InitializeData(false);
            ctrlSearch.SetSearchInterface(m_Viewmodel);
        }
    }
}
