/*
 * Hosts the add-device view for a clsVMAddDeviceUI view model and registers the search box, grid
 * and cancel button for translation. The grid layout is restored from the registry under the
 * view-model type name when the control is built. It is saved back under that name when the
 * control leaves its visual parent. On first attach, a 20 ms dispatcher timer loads the data and
 * connects the search box to the view model. Double-clicking a row runs the add-device command.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Threading;
using QuaneVel.Classes.ViewModel;
using QuaneVelNetWPF;
using PWUtil.WPF.Classes.GridControl;

namespace QuaneVel.Controls
{
    /// <summary>
    /// Interaction logic for ctrlAddDeviceUI.xaml
    /// </summary>
    public partial class ctrlAddDeviceUI : ctrlBaseUIWpf
    {
        #region default ctor
        public ctrlAddDeviceUI() : base(new clsVMAddDeviceUI())
        {
            InitializeComponent();

            AddTranslateControl(ctrlSearch);
            AddTranslateControl(gridData);
            AddTranslateControl(btCancel);
            SetLanguage(((App)System.Windows.Application.Current).MainLanguage);

            // Set before the registry restore below, so that call sees it.
            gridData.RestoreSort = true;
            // settings
            gridData.RestoreFromRegistry(ViewModel.PWApp.PWPO.SystemInformation.KeySettings, typeof(clsVMAddDeviceUI).Name);
        }
        #endregion

        protected override void OnVisualParentChanged(DependencyObject oldParent)
        {
            base.OnVisualParentChanged(oldParent);
            // A non-null old parent means the control is being detached, so the grid layout is
            // saved here.
            if (oldParent != null)
            {
                gridData.SaveToRegistry(ViewModel.PWApp.PWPO.SystemInformation.KeySettings, typeof(clsVMAddDeviceUI).Name);
                return;
            }
            else
            {
                // When the control is attached, loading is deferred to a dispatcher tick instead
                // of running inline.
                DispatcherTimer timer = new DispatcherTimer();
                EventHandler callback = (sender, e) =>
                    {
                        // Disabling the timer first makes the callback run only once.
                        timer.IsEnabled = false;
                        ((clsVMAddDeviceUI)ViewModel).InitializeData(false);
                        ctrlSearch.SetSearchInterface((PWUtil.WPF.Interfaces.ISearch)ViewModel);
                    };

                timer.Interval = TimeSpan.FromMilliseconds(20);
                timer.Tick += callback;
                timer.Start();
            }
        }

        /// <summary>
        /// A double click on a row adds the currently selected device.
        /// </summary>
        private void gridData_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (sender is DataGrid && DataGridUtil.GetSelectedRow((DataGrid)sender, e) != null)
            {
                ((clsVMAddDeviceUI)ViewModel).CommandAddDevice.Execute(null);
            }
        }

    }
}
