/*
 * Shows a startup wizard with recently used files and templates in two data grids, backed by a
 * view model built from a project name. Labels and grids are registered for translation and
 * switched to the app's main language at construction. The scroll area's width sets how many item
 * columns fit. A mouse release or Return on a row runs that item's command, and loading moves
 * focus into the main content.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using QuaneVel.Classes.Data;
using QuaneVel.Classes.ViewModel;
using PWUtil.WPF.Classes.GridControl;

namespace QuaneVel.Controls
{
	public partial class ctrlUIStartupWizard : ctrlBaseUIChildContentWpf
	{
		private int m_ColumnWith;
		public static ctrlUIStartupWizard FactoryCreateControl(string projectname)
		{
			var viewmodel = new clsVMUIStartupWizard(projectname);
			return new ctrlUIStartupWizard(viewmodel);
		}
		private ctrlUIStartupWizard(clsVMUIStartupWizard viewmodel) : base(viewmodel)
		{
			InitializeComponent();

			AddTranslateControl(lblRecentlyUsed);
			AddTranslateControl(lblTemplates);
			AddTranslateControl(gridDataRecentlyUsed);
			AddTranslateControl(gridDataTemplate);

			SetLanguage(((QuaneVelNetWPF.App)Application.Current).MainLanguage);

			// The column width is the list item width plus its offset, both read from application
			// resources.
			m_ColumnWith = Convert.ToInt32(Application.Current.TryFindResource("PWWindowListItemWidth")) + Convert.ToInt32(Application.Current.TryFindResource("PWWindowListItemOffset"));

		}

		private void scrollItems_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			double width = (int)scrollItems.ActualWidth;
			// The vertical scroll bar width is subtracted only while the bar is visible.
			if (scrollItems.ComputedVerticalScrollBarVisibility == Visibility.Visible)
				width -= SystemParameters.VerticalScrollBarWidth;

			// For example, 650 usable pixels with 210-pixel columns gives 3 columns; anything
			// narrower than one column is raised to 1.
			int column = (int)width / m_ColumnWith;
			if (column == 0) column = 1;

			Tag = column;
		}

		private void gridData_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			if (sender is DataGrid grid)
			{
				var row = DataGridUtil.GetSelectedRow(grid, e);
				if (row != null)
				{
					if ((row.DataContext is clsVMFileItem item) && item.Command != null)
					{
						item.Command.Execute(null);
						e.Handled = true;
					}
				}
			}
		}

		private void gridData_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return)
			{
				if (sender is DataGrid grid)
				{
					var item = grid.SelectedItem as clsVMFileItem;
					if ((item != null) && item.Command != null)
					{
						item.Command.Execute(null);
						e.Handled = true;
					}
				}
			}
		}
        protected override void OnLoaded()
        {
            base.OnLoaded();

            cntMain.Focus();
            // Focusing the container and then moving Next puts keyboard focus on its first
            // focusable child.
            cntMain.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
        }
    }
}
