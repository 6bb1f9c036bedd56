// Stand-in for the maker's PWUtil.WPF library: the attached column name (DataGridUtil.Name, by which
// columns are found and their layout is stored) and the row or cell under the mouse.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace PWUtil.WPF.Classes.GridControl
{
    public static class DataGridUtil
    {
        public static readonly DependencyProperty NameProperty = DependencyProperty.RegisterAttached("Name", typeof(string), typeof(DataGridUtil));

        public static string GetName(DependencyObject obj)
        {
            return (string)obj.GetValue(NameProperty);
        }

        public static void SetName(DependencyObject obj, string value)
        {
            obj.SetValue(NameProperty, value);
        }

        /// <summary>
        /// The row under the mouse, or null when the mouse is not over a row.
        /// </summary>
        public static DataGridRow GetSelectedRow(DataGrid grid, MouseEventArgs e)
        {
            return FindParent<DataGridRow>(grid, e);
        }

        /// <summary>
        /// The cell under the mouse, or null when the mouse is not over a cell.
        /// </summary>
        public static DataGridCell GetSelectedCell(DataGrid grid, MouseEventArgs e)
        {
            return FindParent<DataGridCell>(grid, e);
        }

        private static T FindParent<T>(DataGrid grid, MouseEventArgs e) where T : DependencyObject
        {
            DependencyObject obj = VisualTreeHelper.HitTest(grid, e.GetPosition(grid))?.VisualHit;
            while (obj != null && !(obj is T) && obj != grid)
                obj = VisualTreeHelper.GetParent(obj);
            return obj as T;
        }
    }
}
