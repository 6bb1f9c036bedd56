/*
 * Window list whose view model is passed in by the caller. On every size change it works out how
 * many item columns fit in the scroll area and stores that count in Tag.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using QuaneVel.Classes.ViewModel;
using QuaneVelNetWPF;

namespace QuaneVel.Controls
{
    /// <summary>
    /// Interaction logic for ctrlWindowListUI.xaml
    /// </summary>
    public partial class ctrlWindowListUI : ctrlBaseUIWpf
    {
        private object m_LockObject = new object();
        private int m_ColumnWith = 0;
        public ctrlWindowListUI(clsVMWindowListUI viewmodel) : base(viewmodel)
        {
            InitializeComponent();
            SetLanguage(((App)System.Windows.Application.Current).MainLanguage);
            // One column's width is the item width plus the item offset, both read from
            // application resources.
            this.m_ColumnWith = Convert.ToInt32(System.Windows.Application.Current.TryFindResource("PWWindowListItemWidth")) + Convert.ToInt32(System.Windows.Application.Current.TryFindResource("PWWindowListItemOffset"));
        }

        private void scrollItems_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The width is truncated to whole pixels and reduced by the system scrollbar width
            // while the vertical bar is shown.
            double width = (int)this.scrollItems.ActualWidth;
            if ( this.scrollItems.ComputedVerticalScrollBarVisibility == Visibility.Visible)
            {
                width -= SystemParameters.VerticalScrollBarWidth;
            }

            // For example, 500 px at 180 px per column gives 2 columns; a result of 0 is raised to
            // 1, so at least one column is reported.
            int cols = ((int)width) / this.m_ColumnWith;

            if (cols == 0)
            {
                cols = 1;
            }

            this.Tag = cols;
        }
    }
}
