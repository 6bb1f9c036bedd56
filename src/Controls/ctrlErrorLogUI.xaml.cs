/*
 * Shows the error log in a grid backed by clsVMErrorLogUI and registers the grid and the clear,
 * refresh and save buttons for translation. The grid layout is read from the registry under the
 * view-model type name when the control is built. It is written back under that name when the
 * control is detached. Double-clicking a row whose item is a clsLogListItem selects that item and
 * opens its details.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using QuaneVel.Classes.ViewModel;
using QuaneVelNetWPF;
using PWUtil.WPF.Classes.ViewModel;

namespace QuaneVel.Controls
{
    /// <summary>
    /// Interaction logic for ctrlErrorLogUI.xaml
    /// </summary>
    public partial class ctrlErrorLogUI : ctrlBaseUIChildContentWpf
    {
        #region default ctor
        public ctrlErrorLogUI() 
            : base(new clsVMErrorLogUI())
        {
            InitializeComponent();

            AddTranslateControl(gridData);
            AddTranslateControl(btClear);
            AddTranslateControl(btRefresh);
            AddTranslateControl(btSave);
            SetLanguage(((App)System.Windows.Application.Current).MainLanguage);

            // settings
            gridData.RestoreFromRegistry(ViewModel.PWApp.PWPO.SystemInformation.KeySettings, typeof(clsVMErrorLogUI).Name);
        }
        #endregion

        protected override void OnVisualParentChanged(DependencyObject oldParent)
        {
            base.OnVisualParentChanged(oldParent);
            // Only detaching, signalled by a non-null old parent, saves the layout; attaching does
            // nothing extra.
            if (oldParent != null)
            {
                gridData.SaveToRegistry(ViewModel.PWApp.PWPO.SystemInformation.KeySettings, typeof(clsVMErrorLogUI).Name);
            }
        }

        private void gridData_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            DataGrid grid = sender as DataGrid;
            if (grid != null)
            {
                DataGridRow row = PWUtil.WPF.Classes.GridControl.DataGridUtil.GetSelectedRow(grid, e);
                if (row != null)
                {
                    clsLogListItem item = row.DataContext as clsLogListItem;
                    if (item != null)
                    {
                        clsVMErrorLogUI vm = (clsVMErrorLogUI)ViewModel;
                        // SelectedItem is set before Execute so the command acts on the clicked
                        // row rather than on the earlier selection.
                        vm.SelectedItem = item;
                        vm.CommandShowDetails.Execute(null);
                    }
                }
            }
        }

    }
}
