// Stand-in for the maker's PWUtil.WPF library: the interface a searchable list offers to ctrlSearch and
// clsSearchHelper.
using System;
using PWUtil.WPF.Classes.General;

namespace PWUtil.WPF.Interfaces
{
    public interface ISearch
    {
        /// <summary>
        /// The free search text; a change raises SearchTextChanged, which starts a search.
        /// </summary>
        string SearchText { get; set; }

        event EventHandler SearchTextChanged;

        bool IsResetAllButtonVisible { get; }

        /// <summary>
        /// Clears the free text and every column filter.
        /// </summary>
        void ResetAllFilters();

        /// <summary>
        /// Hands over the helper that runs the searches.
        /// </summary>
        void SetSearchHelper(clsSearchHelper searchhelper);

        /// <summary>
        /// Filters the list; a background search stops early once searchhelper.BackgroundSearchCancled is set.
        /// </summary>
        void SearchItems(bool backgroundsearch, clsSearchHelper searchhelper);
    }
}
