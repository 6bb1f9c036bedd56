/*
 * Provides the main window content: a project tree grid on the left, a host on the right for one
 * view model's UI at a time, and a logo that shrinks with the grid. The left column has one width
 * for each of three view modes. The constructor reads these widths from the registry,
 * splitTree_LayoutUpdated keeps them current, and PrepareClose writes them back. In select mode,
 * the grid's key and mouse handlers build a multi-selection from the nodes' IsChecked flags and
 * coordinate through two shared fields. ShowUi swaps the hosted UI on the GUI thread, and the
 * window manager view model is created lazily and kept alive across swaps.
 */
using QuaneVel.Classes.Data;
using QuaneVel.Classes.Helper;
using QuaneVel.Classes.ViewModel;
using QuaneVelNetWPF;
using PWID.Interfaces;
using PWUtil5;
using PWUtil.Language.Classes;
using PWUtil.WPF.Classes.GridControl;
using PWUtil.WPF.Controls;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace QuaneVel.Controls
{
    /// <summary>
    /// Interaktionslogik für ctrlMainCntQuaneVel.xaml
    /// </summary>
    public partial class ctrlMainCntQuaneVel : ctrlMainCnt
    {
        /// <summary>
        /// View model whose UI currently fills hostWpf; null while the host is hidden.
        /// </summary>
        private clsVMBaseUI m_UIViewmodel = null;
        /// <summary>
        /// Created by OpenWindowManager and dropped by CloseWindowManager; ShowUi never calls
        /// PrepareCloseUI on it, so it outlives being swapped out of the host.
        /// </summary>
        private clsVMBaseUI m_WindowManagerViewModel = null;

        /// <summary>
        /// Left column widths in pixels for standard, reduced and advanced view; these defaults are
        /// replaced by positive registry values in the constructor, refreshed from the live column
        /// by splitTree_LayoutUpdated and saved in PrepareClose.
        /// </summary>
        private int m_StandardSplitterWidth = 175;
        private int m_ReducedSplitterWidth = 350;
        private int m_AdvancedSplitterWidth = 600;

        /// <summary>
        /// Set by a select-mode mouse press and by releasing Ctrl, and cleared at the end of every
        /// SetKeyboardSelection call; while it is set, the next keyboard move clears existing
        /// checks instead of extending their range.
        /// </summary>
        private bool m_IsShiftActionStart = false;
        /// <summary>
        /// Anchor row of a Shift+click range; -1 makes the next Shift+click anchor on the current
        /// SelectedItem, and releasing Shift resets it.
        /// </summary>
        private int m_ShiftMouseSelectedIndex = -1;

        public ctrlMainCntQuaneVel()
              : base(new clsVMMainCntQuaneVel())
        {
            // Keeps a typed reference to the view model the base constructor received, so members
            // below need no cast.
            ViewModel = base.ViewModel as clsVMMainCntQuaneVel;
            // Named elements such as gridData are only assigned inside InitializeComponent, so it
            // must run before they are registered for translation.
            this.InitializeComponent();

            base.AddTranslateControl(this.gridData);
            base.AddTranslateControl(this.btWindowList);
            base.AddTranslateControl(this.btHelp);
            base.AddTranslateControl(this.btMessages);
            base.AddTranslateControl(this.btSelectMode);

            // Applies the application's current language to this control, the hosted UI and the
            // window header.
            SetLanguage((Application.Current as App).MainLanguage);

            // A missing, unreadable or non-positive registry value leaves the field default in
            // place.
            GetSplitterWidth("StandardSplitterPosition", ref m_StandardSplitterWidth);
            GetSplitterWidth("ReducedSplitterPosition", ref m_ReducedSplitterWidth);
            GetSplitterWidth("AdvancedSplitterPosition", ref m_AdvancedSplitterWidth);

            // Needs the widths loaded just above, or the column would start at the defaults.
            UpdateProjectView();
        }

        public clsVMMainCntQuaneVel ViewModel { get; private set; }

        public clsVMBaseUI WindowManagerViewModel
        {
            get { return m_WindowManagerViewModel; }
        }

        /// <summary>
        /// Moves the selected row by increment (±1 for arrows, ±5 for page keys) and updates check
        /// flags by the held modifiers. Nothing moves when SelectedItem is not in NodeList or
        /// already at the edge in that direction. Without modifiers, moving Down from row 3 clears
        /// all checks and checks and selects row 4. PageDown from row 3 checks only row 8. On a
        /// 10-row list, PageDown from row 7 stops at row 9, checks it and selects it.
        /// </summary>
        private void SetKeyboardSelection(int increment)
        {
            // A zero step only resets m_IsShiftActionStart at the end.
            if (increment != 0)
            {
                int oldindex = -1;
                clsVMNodeItem node = ViewModel.ProjectView.SelectedItem;
                // Linear search with Equals; oldindex stays -1 if SelectedItem is null or absent.
                for (int i = 0; i < ViewModel.ProjectView.NodeList.Count; i++)
                {
                    if (ViewModel.ProjectView.NodeList[i].Equals(node))
                    {
                        oldindex = i;
                        break;
                    }
                }
                if (oldindex >= 0 && oldindex < ViewModel.ProjectView.NodeList.Count)
                {
                    bool valid = false;
                    // For example, Up on row 0 or Down on the last row leaves valid false, and
                    // nothing changes.
                    if (increment > 0)
                    {
                        valid = (oldindex < (ViewModel.ProjectView.NodeList.Count - 1));
                    }
                    else
                    {
                        valid = (oldindex > 0);
                    }
                    if (valid)
                    {
                        bool isshiftchecked = Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift);
                        bool iscontrolchecked = Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl);
                        int selectionstart = -1;
                        int selectionend = -1;
                        //check if there were checked entries
                        if (!iscontrolchecked)
                        {
                            // Skipped while Ctrl is held, so Ctrl+arrow moves the selection and
                            // leaves every check flag as it was; otherwise this pass records the
                            // first and last checked rows and clears checks, keeping them only for
                            // a Shift move that continues an unbroken keyboard range.
                            for (int i = 0; i < ViewModel.ProjectView.NodeList.Count; i++)
                            {
                                clsVMNodeItem check = ViewModel.ProjectView.NodeList[i];
                                if (check.IsChecked)
                                {
                                    //are we in shift action?
                                    if (!m_IsShiftActionStart)
                                    {
                                        //only change startindex if no shift selection was done
                                        if (selectionstart < 0)
                                        {
                                            selectionstart = i;
                                        }
                                        selectionend = i;
                                    }
                                    //only remove selection if no shift pressed or range is different
                                    if (!isshiftchecked || m_IsShiftActionStart)
                                    {
                                        check.IsChecked = false;
                                    }
                                }
                            }
                        }
                        if (isshiftchecked)
                        {
                            // With Shift held, the row being left stays checked, so it remains
                            // part of the range.
                            node.IsChecked = true;
                        }
                        if (increment > 0)
                        {
                            // If the range reaches below the current row, Shift+Down shrinks it
                            // from the top. With rows 3–5 checked and row 3 selected, row 3 is
                            // unchecked, row 4 stays checked, and the range becomes 4–5.
                            if (isshiftchecked && selectionend >= 0 && selectionend > oldindex)
                            {
                                node.IsChecked = false;
                            }
                            oldindex++;
                            // Steps one row at a time until the step count is used up or the list
                            // ends; node ends as the last row visited and becomes the selected
                            // item.
                            for (; (increment > 0) && (oldindex < ViewModel.ProjectView.NodeList.Count); increment--, oldindex++)
                            {
                                node = ViewModel.ProjectView.NodeList[oldindex];
                                if (isshiftchecked)
                                {
                                    if (node.IsChecked)
                                    {
                                        // During a Shift+PageDown inside the old range, rows
                                        // passed over (increment still above 1) are unchecked,
                                        // while the landing row keeps its check.
                                        if (selectionend >= 0 && selectionend > oldindex && increment > 1)
                                        {
                                            node.IsChecked = false;
                                        }
                                    }
                                    else
                                    {
                                        node.IsChecked = true;
                                    }
                                }
                                else if (!iscontrolchecked)
                                {
                                    // Without modifiers only the landing row is checked, which is
                                    // also the last row when the list end cuts a page step short.
                                    if (increment == 1 || oldindex == (ViewModel.ProjectView.NodeList.Count - 1))
                                    {
                                        node.IsChecked = true;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Mirror of the downward case: if the range starts above the current
                            // row, Shift+Up shrinks it from the bottom.
                            if (isshiftchecked && selectionstart >= 0 && selectionstart < oldindex)
                            {
                                node.IsChecked = false;
                            }
                            oldindex--;
                            // Same walk upward, stopping at row 0 at the latest.
                            for (; (increment < 0) && (oldindex >= 0); increment++, oldindex--)
                            {
                                node = ViewModel.ProjectView.NodeList[oldindex];
                                if (isshiftchecked)
                                {
                                    if (node.IsChecked)
                                    {
                                        // Rows passed over inside the old range during
                                        // Shift+PageUp are unchecked; the landing row keeps its
                                        // check.
                                        if (selectionstart >= 0 && selectionstart < oldindex && increment < -1)
                                        {
                                            node.IsChecked = false;
                                        }
                                    }
                                    else
                                    {
                                        node.IsChecked = true;
                                    }
                                }
                                else if (!iscontrolchecked)
                                {
                                    // Without modifiers only the landing row, or row 0 when the
                                    // top cuts the step short, is checked.
                                    if (increment == -1 || oldindex == 0)
                                    {
                                        node.IsChecked = true;
                                    }
                                }
                            }
                        }
                        // Makes the last visited row the selected project node.
                        ViewModel.SetSelectedProjectNodeItem(node, true);
                    }
                }
            }
            // Runs on every call, including zero or blocked moves, so only the first move after a
            // mouse press or Ctrl release starts a fresh range.
            m_IsShiftActionStart = false;
        }

        /// <summary>
        /// Forwards the language to the hosted UI only when it is a ctrlBaseWpf, and always to the
        /// window header.
        /// </summary>
        public override void SetLanguage(Language language)
        {
            base.SetLanguage(language);
            if (this.hostWpf.Child is ctrlBaseWpf)
            {
                (this.hostWpf.Child as ctrlBaseWpf).SetLanguage(language);
            }
            this.ctrlWindowHeader.SetLanguage(language);
        }

        /// <summary>
        /// Reads the width as a string from the settings key, under a subkey named after the view
        /// model type, with the current value as default. A parse result of zero or less falls back
        /// to the value held before the call. The conversion error itself is ignored.
        /// </summary>
        private void GetSplitterWidth(string name, ref int value)
        {
            int standard = value;
            string sValue = clsRegistry.GetRegValueString(ViewModel.PWApp.PWPO.SystemInformation.KeySettings, typeof(clsVMMainCntQuaneVel).Name, "", name, standard.ToString());
            Exception error = null;
            value = ToolFunctions.ToInt(sValue, standard, ref error);
            if(value <= 0)
            {
                value = standard;
            }
        }

        /// <summary>
        /// Does nothing when no window manager exists. Otherwise it closes the "ADDDEVICE" UI
        /// through the application, hides the host if the manager is shown, prepares the manager
        /// for closing and drops it, so the next OpenWindowManager builds a fresh one.
        /// </summary>
        public void CloseWindowManager()
        {
            if (m_WindowManagerViewModel != null)
            {
                (Application.Current as App).CloseUI("ADDDEVICE");
                if (m_UIViewmodel == m_WindowManagerViewModel)
                {
                    // ShowUi skips PrepareCloseUI for the window manager, so it is called
                    // explicitly right after.
                    ShowUi(null);
                }
                m_WindowManagerViewModel.PrepareCloseUI();
                m_WindowManagerViewModel = null;
            }
        }

        /// <summary>
        /// Creates the dock manager control only on the first call; later calls return the same
        /// view model and ignore windowlist.
        /// </summary>
        public clsVMBaseUI OpenWindowManager(ObservableCollection<clsVMBaseUI> windowlist)
        {
            if (m_WindowManagerViewModel == null)
            {
                ctrlWindowDockManager control = new ctrlWindowDockManager();
                (control.ViewModel as clsViewModelWindowDockManager).WindowList = windowlist;
                m_WindowManagerViewModel = control.ViewModel;
            }
            return m_WindowManagerViewModel;
        }

        /// <summary>
        /// Off the GUI thread, the call is queued with BeginInvoke and returns before the swap
        /// happens. Passing the view model already shown does nothing. Otherwise the previous view
        /// model is prepared for closing (unless it is the window manager), and the new one's UI is
        /// placed in the host; null hides the host.
        /// </summary>
        public void ShowUi(clsVMBaseUI uiviewmodel)
        {
            if ((Application.Current as App).PWApp.PWPO.GUIThreadInvoker.InvokeRequired)
            {
                (Application.Current as App).PWApp.PWPO.GUIThreadInvoker.BeginInvoke(new Action<clsVMBaseUI>(ShowUi), new object[] { uiviewmodel });
            }
            else
            {
                if (m_UIViewmodel != uiviewmodel)
                {
                    //prepare close
                    ctrlBaseUIWpf uicontrol = null;
                    if (m_UIViewmodel != null && m_UIViewmodel != m_WindowManagerViewModel)
                    {
                        m_UIViewmodel.PrepareCloseUI();
                    }
                    m_UIViewmodel = uiviewmodel;
                    if (m_UIViewmodel != null)
                    {
                        uicontrol = m_UIViewmodel.UI;
                    }
                    hostWpf.Child = uicontrol;
                    hostWpf.Visibility = (uicontrol == null) ? Visibility.Hidden : Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Sets the left column to the stored width of the active mode; AdvancedView takes
        /// precedence over ReducedView. Call this right after a mode change, because a layout pass
        /// in between would make splitTree_LayoutUpdated copy the old mode's width into the new
        /// mode's field.
        /// </summary>
        public void UpdateProjectView()
        {
            int splitterpos = this.m_StandardSplitterWidth;
            if (this.ViewModel.ProjectView.AdvancedView)
            {
                splitterpos = this.m_AdvancedSplitterWidth;
            }
            else if (this.ViewModel.ProjectView.ReducedView)
            {
                splitterpos = this.m_ReducedSplitterWidth;
            }
            this.gridcolLeft.Width = new GridLength(splitterpos);
        }

        protected override void OnLoaded()
        {
            base.OnLoaded();
            // Gives btProject the initial keyboard focus.
            Keyboard.Focus(this.btProject);
        }

        /// <summary>
        /// Saves the three widths under the same names GetSplitterWidth reads. They are written
        /// whatever the base result is, and that result is returned unchanged.
        /// </summary>
        internal override bool PrepareClose()
        {
            bool ret = base.PrepareClose();
            clsRegistry.SetRegValue(ViewModel.PWApp.PWPO.SystemInformation.KeySettings, typeof(clsVMMainCntQuaneVel).Name, "", "StandardSplitterPosition", m_StandardSplitterWidth.ToString());
            clsRegistry.SetRegValue(ViewModel.PWApp.PWPO.SystemInformation.KeySettings, typeof(clsVMMainCntQuaneVel).Name, "", "ReducedSplitterPosition", m_ReducedSplitterWidth.ToString());
            clsRegistry.SetRegValue(ViewModel.PWApp.PWPO.SystemInformation.KeySettings, typeof(clsVMMainCntQuaneVel).Name, "", "AdvancedSplitterPosition", m_AdvancedSplitterWidth.ToString());
            return ret;
        }

        /// <summary>
        /// Looks up the device shortcuts for the grid's selected row by a hash of the key and
        /// modifiers. On a match, it runs the command with a null parameter and marks the event
        /// handled, which makes gridData_PreviewKeyDown skip its own keys.
        /// </summary>
        private void ProjectView_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            clsVMNodeItem item = this.gridData.SelectedItem as clsVMNodeItem;
            var shortcuts = clsDeviceMenuHelper.GetDeviceShortCuts(ViewModel.ProjectView, item);
            var key = clsDeviceMenuHelper.GetKeyboardHash(e.Key, Keyboard.Modifiers);
            if (shortcuts.ContainsKey(key))
            {
                shortcuts[key].Command.Execute(null);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Releasing Shift ends the Shift+click anchor; releasing Ctrl makes the next keyboard move
        /// start a fresh range.
        /// </summary>
        private void gridData_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.LeftShift:
                case Key.RightShift:
                    {
                        this.m_ShiftMouseSelectedIndex = -1;
                        break;
                    }
                case Key.LeftCtrl:
                case Key.RightCtrl:
                    {
                        this.m_IsShiftActionStart = true;
                        break;
                    }
            }
        }

        /// <summary>
        /// Shortcuts get the first chance. Arrow and page keys are taken only in select mode, where
        /// marking them handled keeps the DataGrid from moving its own row. Enter opens the device
        /// popup for SelectedItem in every mode.
        /// </summary>
        private void gridData_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            ProjectView_PreviewKeyDown(sender, e);
            if (!e.Handled)
            {
                switch (e.Key)
                {
                    case Key.Up:
                        {
                            if (ViewModel.ProjectView.IsSelectModeActive)
                            {
                                SetKeyboardSelection(-1);
                                e.Handled = true;
                            }
                            break;
                        }
                    case Key.PageUp:
                        {
                            if (ViewModel.ProjectView.IsSelectModeActive)
                            {
                                SetKeyboardSelection(-5);
                                e.Handled = true;
                            }
                            break;
                        }
                    case Key.Down:
                        {
                            if (ViewModel.ProjectView.IsSelectModeActive)
                            {
                                SetKeyboardSelection(1);
                                e.Handled = true;
                            }
                            break;
                        }
                    case Key.PageDown:
                        {
                            if (ViewModel.ProjectView.IsSelectModeActive)
                            {
                                SetKeyboardSelection(5);
                                e.Handled = true;
                            }
                            break;
                        }
                    case Key.Space:
                        {
                            if (ViewModel.ProjectView.IsSelectModeActive)
                            {
                                // Only Ctrl+Space toggles the selected row's check; plain Space is
                                // left to the grid.
                                if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                                {
                                    clsVMNodeItem item = ViewModel.ProjectView.SelectedItem;
                                    if (item != null)
                                    {
                                        item.IsChecked = !item.IsChecked;
                                    }
                                }
                            }
                            break;
                        }
                    case Key.Enter:
                        {
                            ViewModel.ProjectView.CommandShowDevicePopup.Execute(ViewModel.ProjectView.SelectedItem);
                            e.Handled = true;
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Acts only on left-button presses in select mode. Clicks in the check box column only
        /// select the row. Elsewhere, Shift checks a range, Ctrl toggles one row, and a plain click
        /// checks only the clicked row.
        /// </summary>
        private void gridData_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                if (ViewModel.ProjectView.IsSelectModeActive)
                {
                    DataGrid grid = sender as DataGrid;
                    if (grid != null)
                    {
                        // Set before the row test, so even a press outside any row makes the next
                        // keyboard move start a fresh range.
                        m_IsShiftActionStart = true;
                        DataGridRow selectedrow = DataGridUtil.GetSelectedRow(grid, e);
                        if (selectedrow != null)
                        {
                            // Over the row header no cell is found; the click then counts as one
                            // outside the check box column.
                            string colname = DataGridUtil.GetSelectedCell(grid, e)?.Column.GetValue(DataGridUtil.NameProperty).ToString();
                            clsVMNodeItem node = selectedrow.DataContext as clsVMNodeItem;
                            if (node != null)
                            {
                                // Makes the row the selected item; this handler leaves its check
                                // flag unchanged.
                                if (colname == "colChecked")
                                {
                                    ViewModel.SetSelectedProjectNodeItem(node, true);
                                }
                                else
                                {
                                    bool isshiftchecked = Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift);
                                    bool iscontrolchecked = Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl);
                                    if (isshiftchecked)
                                    {
                                        // The anchor is the stored index of an earlier
                                        // Shift+click, or else the index of the current
                                        // SelectedItem found in the loop.
                                        int oldindex = m_ShiftMouseSelectedIndex;
                                        int newindex = -1;
                                        clsVMNodeItem currentselected = ViewModel.ProjectView.SelectedItem;
                                        for (int i = 0; i < ViewModel.ProjectView.NodeList.Count; i++)
                                        {
                                            clsVMNodeItem test = ViewModel.ProjectView.NodeList[i];
                                            if (test.Equals(node))
                                            {
                                                newindex = i;
                                            }
                                            if (oldindex < 0 && test.Equals(currentselected))
                                            {
                                                oldindex = i;
                                            }
                                        }
                                        // For example, with the anchor on row 2 and a Shift+click
                                        // on row 6, rows 2–6 are checked, and other rows are
                                        // cleared unless Ctrl is held. Storing the anchor lets
                                        // further Shift+clicks extend from row 2 until Shift is
                                        // released.
                                        if (newindex >= 0 && oldindex >= 0)
                                        {
                                            //reset previous selection if no iscontrolchecked is activated
                                            if (!iscontrolchecked)
                                            {
                                                foreach (var clear in ViewModel.ProjectView.NodeList)
                                                {
                                                    clear.IsChecked = false;
                                                }
                                            }
                                            //select range
                                            if (newindex < oldindex)
                                            {
                                                for (int i = newindex; i <= oldindex; i++)
                                                {
                                                    ViewModel.ProjectView.NodeList[i].IsChecked = true;
                                                }
                                            }
                                            else
                                            {
                                                for (int i = oldindex; i <= newindex; i++)
                                                {
                                                    ViewModel.ProjectView.NodeList[i].IsChecked = true;
                                                }
                                            }
                                            m_ShiftMouseSelectedIndex = oldindex;
                                        }
                                        // The clicked row is checked even when either index was
                                        // not found.
                                        node.IsChecked = true;
                                    }
                                    else
                                    {
                                        if (!iscontrolchecked)
                                        {
                                            foreach (var clear in ViewModel.ProjectView.NodeList)
                                            {
                                                clear.IsChecked = false;
                                            }
                                            node.IsChecked = true;
                                        }
                                        else
                                        {
                                            // Ctrl+click toggles just this row. If it is already
                                            // the selected item, marking the event handled stops
                                            // the grid from processing the click further.
                                            node.IsChecked = !node.IsChecked;
                                            if (node.Equals(ViewModel.ProjectView.SelectedItem))
                                            {
                                                e.Handled = true;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        private void gridData_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
        }

        /// <summary>
        /// Double-clicking a row runs CommandShowDefaultUI with that row's node; double-clicks
        /// outside a row are ignored.
        /// </summary>
        private void gridData_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            DataGrid grid = sender as DataGrid;
            if (grid != null)
            {
                DataGridRow selectedrow = DataGridUtil.GetSelectedRow(grid, e);
                if (selectedrow != null)
                {
                    clsVMNodeItem node = selectedrow.DataContext as clsVMNodeItem;
                    if (node != null)
                    {
                        ViewModel.ProjectView.CommandShowDefaultUI.Execute(node);
                        e.Handled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Fits the logo to the grid width minus the panel's side margins. The text is hidden
        /// first, then the image. For example, with a 40-wide image and 100-wide text, a width of
        /// 120 shows only the image and a width of 30 shows neither.
        /// </summary>
        private void gridData_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            double width = this.gridData.ActualWidth - this.panelLogo.Margin.Left - this.panelLogo.Margin.Right;
            if (width < this.picLogoImage.Width + this.picLogoText.Width)
            {
                this.picLogoText.Visibility = Visibility.Collapsed;
                if (width < this.picLogoImage.Width)
                {
                    this.picLogoImage.Visibility = Visibility.Collapsed;
                }
                else
                {
                    this.picLogoImage.Visibility = Visibility.Visible;
                }
            }
            else
            {
                this.picLogoText.Visibility = Visibility.Visible;
                this.picLogoImage.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Runs on every layout pass and copies the live column width into the field of the active
        /// mode, which is how a dragged splitter position gets remembered and later saved.
        /// </summary>
        private void splitTree_LayoutUpdated(object sender, EventArgs e)
        {
            if (this.ViewModel.ProjectView.AdvancedView)
            {
                this.m_AdvancedSplitterWidth = (int)this.gridcolLeft.Width.Value;
            }
            else if (this.ViewModel.ProjectView.ReducedView)
            {
                this.m_ReducedSplitterWidth = (int)this.gridcolLeft.Width.Value;
            }
            else
            {
                this.m_StandardSplitterWidth = (int)this.gridcolLeft.Width.Value;
            }
        }
    }
}
