using System;
using System.Windows;
using PWUtil.WPF.Classes.General;
using PWUtil.WPF.Windows;
using QuaneVel.Classes.ViewModel;
using QuaneVelNetWPF;

namespace QuaneVel.Windows
{
    /// <summary>
    /// Device catalogue administration on clsVMDeviceCatalogAdmin: every catalogue entry with its
    /// visibility, the add-in catalogue functions, and Save through CommandSaveVisibleState.
    /// </summary>
    public partial class wpfDeviceCatalogAdmin : wndBaseWpf
    {
        private readonly clsVMDeviceCatalogAdmin m_Viewmodel = new clsVMDeviceCatalogAdmin();

        public static void FactoryShowDialog(Window owner)
        {
            var wnd = new wpfDeviceCatalogAdmin();
            wnd.Owner = owner;
            try
            {
                if (wnd.ShowDialog() != true)
                {
                    // Unsaved visibility changes are taken back, so the catalogue shows the stored state.
                    foreach (var item in ((App)Application.Current).CatalogueList)
                    {
                        item.IsChecked = item.CatalogueNode.Visible;
                    }
                }
            }
            finally
            {
                wnd.m_Viewmodel.Dispose();
            }
            if (owner != null) clsWPFWindowHelper.BringWindowToFront(owner);
        }

        private wpfDeviceCatalogAdmin()
        {
            InitializeComponent();
            AddTranslateControl(this);
            AddTranslateControl(ctrlSearch);
            AddTranslateControl(gridData);
            AddTranslateControl(btAddinFunctions);
            AddTranslateControl(btSave);
            AddTranslateControl(btCancel);
            SetLanguage(((App)Application.Current).MainLanguage);
            DataContext = m_Viewmodel;
            btAddinFunctions.Visibility = m_Viewmodel.AddinActionList.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// The catalogue is loaded once the window is on screen; the search box is connected after
        /// it, so its first search runs over the loaded list.
        /// </summary>
        protected override void OnContentRendered(EventArgs e)
        {
            base.OnContentRendered(e);
            m_Viewmodel.InitializeData(false);
            ctrlSearch.SetSearchInterface(m_Viewmodel);
        }

        private void btSave_Click(object sender, RoutedEventArgs e)
        {
            m_Viewmodel.CommandSaveVisibleState.Execute(null);
            DialogResult = true;
        }
    }
}
