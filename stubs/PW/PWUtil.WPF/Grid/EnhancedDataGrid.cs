// Stand-in for the maker's PWUtil.WPF library: a DataGrid whose columns are found by their
// DataGridUtil.Name, whose sort survives a new ItemsSource, and whose column layout (order, width,
// visibility) and sort are stored in the registry.
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using PWUtil5;

namespace PWUtil.WPF.Classes.GridControl
{
    public class EnhancedDataGrid : DataGrid
    {
        private static readonly DataGridLengthConverter m_LengthConverter = new DataGridLengthConverter();
        private DataGridColumn m_SortColumn;
        private ListSortDirection m_SortDirection;

        /// <summary>
        /// Whether RestoreFromRegistry also applies the stored sort.
        /// </summary>
        public bool RestoreSort { get; set; }

        public DataGridColumn GetColumn(string name)
        {
            return Columns.FirstOrDefault(c => DataGridUtil.GetName(c) == name);
        }

        public void SetSort(DataGridColumn column, ListSortDirection direction)
        {
            m_SortColumn = column;
            m_SortDirection = direction;
            foreach (DataGridColumn col in Columns)
                col.SortDirection = null;
            column.SortDirection = direction;
            Items.SortDescriptions.Clear();
            Items.SortDescriptions.Add(new SortDescription(column.SortMemberPath, direction));
        }

        protected override void OnSorting(DataGridSortingEventArgs e)
        {
            base.OnSorting(e);
            if (e.Column.SortDirection.HasValue)
            {
                m_SortColumn = e.Column;
                m_SortDirection = e.Column.SortDirection.Value;
            }
        }

        protected override void OnItemsSourceChanged(System.Collections.IEnumerable oldValue, System.Collections.IEnumerable newValue)
        {
            // DataGrid drops its sort when the list is replaced; the last sort is applied again.
            base.OnItemsSourceChanged(oldValue, newValue);
            if (m_SortColumn != null && Columns.Contains(m_SortColumn))
                SetSort(m_SortColumn, m_SortDirection);
        }

        /// <summary>
        /// Stores order, width and visibility of each named column and the sort under keysettings\name.
        /// </summary>
        public void SaveToRegistry(string keysettings, string name)
        {
            foreach (DataGridColumn col in Columns.Where(c => DataGridUtil.GetName(c) != null))
            {
                clsRegistry.SetRegValue(keysettings, name, "", "Column_" + DataGridUtil.GetName(col), string.Join(";",
                    col.DisplayIndex.ToString(CultureInfo.InvariantCulture), m_LengthConverter.ConvertToInvariantString(col.Width), col.Visibility.ToString()));
            }
            DataGridColumn sorted = Columns.FirstOrDefault(c => c.SortDirection.HasValue && DataGridUtil.GetName(c) != null);
            clsRegistry.SetRegValue(keysettings, name, "", "SortColumn", sorted != null ? DataGridUtil.GetName(sorted) : "");
            clsRegistry.SetRegValue(keysettings, name, "", "SortDirection", sorted != null ? sorted.SortDirection.Value.ToString() : "");
        }

        /// <summary>
        /// Applies what SaveToRegistry stored; the sort only when RestoreSort is set.
        /// </summary>
        public void RestoreFromRegistry(string keysettings, string name)
        {
            // Display indexes are set from the lowest up, so each column lands where it was.
            var stored = Columns.Where(c => DataGridUtil.GetName(c) != null)
                .Select(c => new { Column = c, Parts = clsRegistry.GetRegValueString(keysettings, name, "", "Column_" + DataGridUtil.GetName(c), "").Split(';') })
                .Where(s => s.Parts.Length == 3)
                .OrderBy(s => int.Parse(s.Parts[0], CultureInfo.InvariantCulture)).ToList();
            foreach (var s in stored)
            {
                int index = int.Parse(s.Parts[0], CultureInfo.InvariantCulture);
                if (index >= 0 && index < Columns.Count)
                    s.Column.DisplayIndex = index;
                s.Column.Width = (DataGridLength)m_LengthConverter.ConvertFromInvariantString(s.Parts[1]);
                s.Column.Visibility = (Visibility)Enum.Parse(typeof(Visibility), s.Parts[2]);
            }
            DataGridColumn sortcolumn = GetColumn(clsRegistry.GetRegValueString(keysettings, name, "", "SortColumn", ""));
            if (RestoreSort && sortcolumn != null && Enum.TryParse(clsRegistry.GetRegValueString(keysettings, name, "", "SortDirection", ""), out ListSortDirection direction))
                SetSort(sortcolumn, direction);
        }
    }
}
