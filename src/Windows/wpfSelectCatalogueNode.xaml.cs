/*
 * Shows a modal picker that returns a catalogue node for a given project node, or null if nothing
 * was chosen. While the picker is open, the main window's progress bar is disabled, and the
 * finally block re-enables it even when an exception escapes. The view model receives CloseUI as a
 * callback, so it can end the dialog the same way the OK button does. The grid layout is restored
 * in OnSourceInitialized and saved after the dialog closes, under the same key, so column settings
 * carry over between openings. Data is loaded only in OnContentRendered, after the window has been
 * drawn.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PWUtil.WPF.Windows;
using PWUtil.WPF.Classes.General;
using PWUtil.WPF.Classes.GridControl;
using PWID.Interfaces;
using QuaneVel.Classes.ViewModel;
using QuaneVel.Properties;

namespace QuaneVel.Windows
{
	/// <summary>
	/// Interaction logic for wpfSelectCatalogueNode.xaml
	/// </summary>
	public partial class wpfSelectCatalogueNode  : wndBaseWpf
    {
		private clsVMSelectCatalogueNodeUI m_Viewmodel;

        /// <summary>
		/// Shows form and returns selected item
		/// </summary>
		/// <param name="parent"></param>
		/// <returns></returns>
		public static IQuaneVelCatalogueNode FactoryShowDialog(Window parent, IQuaneVelProjectNode parentnode)
        {
            IQuaneVelCatalogueNode retVal = null;

            // disable main window progressbar
            ((QuaneVelNetWPF.App)Application.Current).MainWindowProgressEnabled = false;
        
            try
            {
                wpfSelectCatalogueNode wnd = new wpfSelectCatalogueNode();
                // Through this Action the view model can close the dialog with a true result,
                // using the same path as OK.
                wnd.m_Viewmodel = new clsVMSelectCatalogueNodeUI(parentnode, new Action(wnd.CloseUI));
                wnd.Owner = parent;

                clsWindowHelper.RestorePosition(((QuaneVelNetWPF.App)Application.Current).PWApp.PWPO, wnd, true, true, "", "");

                // ShowDialog returns a bool?, and a null or false result counts as cancelled. A
                // confirmed dialog with no selected item also returns null.
                if ((wnd.ShowDialog() ?? false) && wnd.m_Viewmodel.SelectedItem != null)
                {
                    retVal = wnd.m_Viewmodel.SelectedItem.CatalogueNode;

                }
                
                // The layout is saved whether the dialog was confirmed or cancelled. Its key
                // matches the one passed to RestoreFromRegistry in OnSourceInitialized.
                wnd.gridData.SaveToRegistry(wnd.m_Viewmodel.PWApp.PWPO.SystemInformation.KeySettings, nameof(clsVMDeviceCatalogAdmin));
                clsWindowHelper.SavePosition(((QuaneVelNetWPF.App)Application.Current).PWApp.PWPO, wnd, "");
                // If an exception is thrown earlier in the try block, these saving and dispose
                // steps are skipped.
                wnd.m_Viewmodel.Dispose();
                
                if (parent != null) clsWPFWindowHelper.BringWindowToFront(parent);
            }
            catch (Exception ex)
            {
                throw;
            }
            finally
            {
                // enable main window progressbar
                ((QuaneVelNetWPF.App)Application.Current).MainWindowProgressEnabled = true;
            }

            return retVal;
        }
		public wpfSelectCatalogueNode() : base()
		{
			InitializeComponent();

            // Insert code required on object creation below this point.
            AddTranslateControl(this);
            AddTranslateControl(ctrlSearch);
            AddTranslateControl(gridData);
            AddTranslateControl(btOK);
            AddTranslateControl(btCancel);
            SetLanguage(((QuaneVelNetWPF.App)Application.Current).MainLanguage);

        }


        protected override void OnSourceInitialized(EventArgs e)
        {
            this.DataContext = m_Viewmodel;
			ctrlSearch.SetSearchInterface(m_Viewmodel);
			clsWindowHelper.RemoveIcon(this);
            clsWindowHelper.RemoveMinimizeButton(this);
            // restore datagrid layout
            gridData.RestoreFromRegistry(m_Viewmodel.PWApp.PWPO.SystemInformation.KeySettings, nameof(clsVMDeviceCatalogAdmin));
        }

        protected override void OnContentRendered(EventArgs e)
        {
            base.OnContentRendered(e);

            // Calling InitializeData here lets the empty window appear first, and the grid fills
            // afterwards.
            m_Viewmodel.InitializeData(false);

        }

        private void CloseUI()
        {
            // A true DialogResult makes ShowDialog in FactoryShowDialog return true, which lets it
            // read the selected item.
            DialogResult = true;
            this.Close();
        }

        private void btOK_Click(object sender, RoutedEventArgs e)
		{
            CloseUI();
        }

        private void gridData_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
                    // Only a double click on a row runs the add command.
                    if (sender is DataGrid && DataGridUtil.GetSelectedRow((DataGrid)sender, e) != null)
                    {
                        m_Viewmodel.CommandAddDevice.Execute(null);
                    }
		}
	}
}
