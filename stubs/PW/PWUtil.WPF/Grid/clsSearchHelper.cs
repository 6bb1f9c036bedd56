// Stand-in for the maker's PWUtil.WPF library: runs the searches of an ISearch. A change of the search
// text starts a background search (a running one is cancelled and the search runs again with the new
// text); SearchItems runs at once on the caller's thread unless a background search is running.
using System;
using System.Threading;
using PWUtil.WPF.Interfaces;
using PWUtil5;

namespace PWUtil.WPF.Classes.General
{
    public class clsSearchHelper : IDisposable
    {
        private readonly object m_Lock = new object();
        private ISearch m_Search;
        private bool m_Running;
        private bool m_Pending;

        public clsSearchHelper(ISearch search)
        {
            m_Search = search;
            m_Search.SearchTextChanged += Search_SearchTextChanged;
        }

        /// <summary>
        /// Set when the running background search is to stop; read by ISearch.SearchItems.
        /// </summary>
        public bool BackgroundSearchCancled { get; private set; }

        public void SearchItems()
        {
            ISearch search;
            lock (m_Lock)
            {
                search = m_Search;
                if (m_Running)
                {
                    // The running background search stops and starts over with the current criteria.
                    m_Pending = true;
                    BackgroundSearchCancled = true;
                    return;
                }
            }
            search?.SearchItems(false, this);
        }

        private void Search_SearchTextChanged(object sender, EventArgs e)
        {
            lock (m_Lock)
            {
                m_Pending = true;
                if (m_Running)
                {
                    BackgroundSearchCancled = true;
                    return;
                }
                m_Running = true;
            }
            ThreadPool.QueueUserWorkItem(RunBackgroundSearch);
        }

        private void RunBackgroundSearch(object state)
        {
            while (true)
            {
                ISearch search;
                lock (m_Lock)
                {
                    search = m_Search;
                    if (!m_Pending || search == null)
                    {
                        m_Running = false;
                        return;
                    }
                    m_Pending = false;
                    BackgroundSearchCancled = false;
                }
                try
                {
                    search.SearchItems(true, this);
                }
                catch (Exception ex)
                {
                    PWDebug.ShowException(ex);
                }
            }
        }

        public void Dispose()
        {
            lock (m_Lock)
            {
                if (m_Search != null)
                    m_Search.SearchTextChanged -= Search_SearchTextChanged;
                m_Search = null;
                BackgroundSearchCancled = true;
            }
        }
    }
}
