// Stand-in for the maker's PWUtil.WPF library: search box over an ISearch. The text typed becomes
// ISearch.SearchText (which starts a search through the clsSearchHelper); the reset button clears all
// filters and searches again.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using PWUtil.WPF.Classes.General;
using PWUtil.WPF.Interfaces;

namespace PWUtil.WPF.Controls
{
    public class ctrlSearch : UserControl
    {
        private readonly TextBox m_Text = new TextBox();
        private readonly Button m_ResetAll = new Button { Name = "btResetAll", Content = "Reset all", Margin = new Thickness(4, 0, 0, 0), Visibility = Visibility.Collapsed };
        private ISearch m_Search;
        private clsSearchHelper m_SearchHelper;

        public ctrlSearch()
        {
            m_ResetAll.Click += ResetAll_Click;
            DockPanel panel = new DockPanel();
            DockPanel.SetDock(m_ResetAll, Dock.Right);
            panel.Children.Add(m_ResetAll);
            panel.Children.Add(m_Text);
            Content = panel;
        }

        /// <summary>
        /// Connects the box to a list: a new clsSearchHelper is handed to it, which runs a first search.
        /// </summary>
        public void SetSearchInterface(ISearch search)
        {
            m_SearchHelper?.Dispose();
            m_Search = search;
            m_Text.SetBinding(TextBox.TextProperty, new Binding(nameof(ISearch.SearchText)) { Source = search, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            m_ResetAll.Visibility = search.IsResetAllButtonVisible ? Visibility.Visible : Visibility.Collapsed;
            m_SearchHelper = new clsSearchHelper(search);
            search.SetSearchHelper(m_SearchHelper);
        }

        private void ResetAll_Click(object sender, RoutedEventArgs e)
        {
            if (m_Search != null)
            {
                m_Search.ResetAllFilters();
                m_SearchHelper.SearchItems();
            }
        }
    }
}
