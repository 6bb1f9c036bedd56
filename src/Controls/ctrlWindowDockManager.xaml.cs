/*
 * Hosts view models as panels in a DevExpress DockLayoutManager. ShowWindow activates the panel
 * whose content is the given view model. Closing a document panel is routed to the view model's
 * CloseUI. Activating a panel whose view model source is a project node starts selecting that node
 * with a new GUID.
 */
using QuaneVel.Classes.Helper;
using QuaneVel.Classes.ViewModel;
using QuaneVelNetWPF;
using PWID.Interfaces;
using PWUtil5;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Docking.Base;
using System.Windows;

namespace QuaneVel.Controls
{
    /// <summary>
    /// Interaktionslogik für ctrlWindowDockManager.xaml
    /// </summary>
    public partial class ctrlWindowDockManager : ctrlBaseUIWpf
    {
        private object m_LockObject = new object();

        public ctrlWindowDockManager()
            : base(new clsViewModelWindowDockManager())
        {
            InitializeComponent();
        }

        /// <summary>
        /// Compares by reference; when no panel holds the view model, nothing happens.
        /// </summary>
        public void ShowWindow(clsVMBaseUI viewmodel)
        {
            foreach (BaseLayoutItem item in DockLayoutManagerExtension.GetItems(dockLayoutManager))
            {
                ContentItem panel = item as ContentItem;
                if (panel != null)
                {
                    if (panel.Content == viewmodel)
                    {
                        dockLayoutManager.DockController.ActiveItem = item;
                        return;
                    }
                }
            }
        }

        private void dockLayoutManager_DockItemClosing(object sender, ItemCancelEventArgs e)
        {
            DocumentPanel panel = e.Item as DocumentPanel;
            if (panel != null)
            {
                clsVMBaseUI viewmodel = panel.Content as clsVMBaseUI;
                if (viewmodel != null)
                {
                    viewmodel.CloseUI();
                    // Cancelling stops the dock manager from closing the panel itself, so only
                    // CloseUI runs.
                    e.Cancel = true;
                }
            }
        }

        private void dockLayoutManager_DockItemActivating(object sender, ItemCancelEventArgs e)
        {
            DocumentPanel panel = e.Item as DocumentPanel;
            if (panel != null)
            {
                clsVMQuaneVelUI viewmodel = panel.Content as clsVMQuaneVelUI;
                if (viewmodel != null)
                {
                    //activate the user interface independent of showui since this just activated existing pui
                    IQuaneVelProjectNode pnode = viewmodel.Source as IQuaneVelProjectNode;
                    // Panels whose source is not a project node are activated without changing the
                    // selection.
                    if (pnode != null)
                    {
                        (Application.Current as App).PWApp.PWBO.BeginSetSelectedProjectNode(clsGuid.GetGuid(false), pnode, null, null);
                    }
                }
            }
        }
    }
}
