// Stand-in for the maker's PWUtil.WPF library: base of all view models.
using System;
using System.ComponentModel;

namespace PWUtil.WPF.Classes.ViewModel
{
    /// <summary>
    /// Property change notification, language change and disposal for view models.
    /// </summary>
    public abstract class clsVMBase : INotifyPropertyChanged, IDisposable
    {
        private bool m_Disposed;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Derived view models take their texts from the language here.
        /// </summary>
        public virtual void SetLanguage(PWUtil.Language.Classes.Language language)
        {
        }

        public void Dispose()
        {
            if (!m_Disposed)
            {
                m_Disposed = Dispose(true);
            }
        }

        /// <summary>
        /// Releases what the view model holds; returns true when it is disposed. The base drops
        /// all property change listeners.
        /// </summary>
        protected virtual bool Dispose(bool disposing)
        {
            PropertyChanged = null;
            return true;
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// A row of a data grid.
    /// </summary>
    public abstract class clsVMGridRowItemBase : clsVMBase
    {
        private bool m_IsReadOnly;

        public bool IsReadOnly
        {
            get { return m_IsReadOnly; }
            set
            {
                if (m_IsReadOnly != value)
                {
                    m_IsReadOnly = value;
                    OnPropertyChanged("IsReadOnly");
                }
            }
        }
    }

    /// <summary>
    /// A node of a tree (a project node); the caption names it in headers.
    /// </summary>
    public abstract class clsVMNodeItemBase : clsVMBase
    {
        public abstract string Caption { get; }
    }
}
