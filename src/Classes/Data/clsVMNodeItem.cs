using System.Windows;
using PWID.Enumerations;
using PWID.Interfaces;
using QuaneVel.Classes.ViewModel;

namespace QuaneVel.Classes.Data
{
    /// <summary>
    /// One row of the project tree: a project node with its depth, its parent row, expansion, the
    /// check mark of the select mode, the selection and the progress of a running device action.
    /// </summary>
    public class clsVMNodeItem : PWUtil.WPF.Classes.ViewModel.clsVMNodeItemBase
    {
        private const double CINDENT = 16;

        private clsVMProjectView m_ProjectView;
        private bool m_IsChecked;
        private bool m_IsExpanded = true;
        private bool m_IsSelected;
        private float m_Progress;

        /// <summary>
        /// projectview is null for an item outside the tree (e.g. the header of a device window).
        /// </summary>
        public clsVMNodeItem(clsVMProjectView projectview, IQuaneVelProjectNode projectnode, int level, clsVMNodeItem parent)
        {
            m_ProjectView = projectview;
            ProjectNode = projectnode;
            Level = level;
            Parent = parent;
        }

        public IQuaneVelProjectNode ProjectNode { get; private set; }

        public int Level { get; internal set; }

        public clsVMNodeItem Parent { get; internal set; }

        public string Address
        {
            get { return ProjectNode.Address; }
        }

        public override string Caption
        {
            get { return ProjectNode.Tagname; }
        }

        public string Channel
        {
            get { return ProjectNode.Channel; }
        }

        public string DeviceType
        {
            get { return (ProjectNode.CatalogueObject != null) ? ProjectNode.CatalogueObject.Name : ""; }
        }

        public bool HasChildren
        {
            get { return ProjectNode.Children.Count > 0; }
        }

        /// <summary>
        /// Left margin of the caption, one step per tree level.
        /// </summary>
        public Thickness Indent
        {
            get { return new Thickness(Level * CINDENT, 0, 0, 0); }
        }

        /// <summary>
        /// Check mark of the select mode; the multi-select menu acts on the checked rows.
        /// </summary>
        public bool IsChecked
        {
            get { return m_IsChecked; }
            set
            {
                if (m_IsChecked != value)
                {
                    m_IsChecked = value;
                    OnPropertyChanged("IsChecked");
                }
            }
        }

        /// <summary>
        /// Collapsing hides all rows below this one.
        /// </summary>
        public bool IsExpanded
        {
            get { return m_IsExpanded; }
            set
            {
                if (m_IsExpanded != value)
                {
                    m_IsExpanded = value;
                    OnPropertyChanged("IsExpanded");
                    if (m_ProjectView != null)
                    {
                        m_ProjectView.RefreshItems();
                    }
                }
            }
        }

        public bool IsSelected
        {
            get { return m_IsSelected; }
            set
            {
                if (m_IsSelected != value)
                {
                    m_IsSelected = value;
                    if (m_ProjectView != null)
                    {
                        m_ProjectView.SetItemSelected(this, value);
                    }
                    OnPropertyChanged("IsSelected");
                }
            }
        }

        /// <summary>
        /// A row is shown while all its parents are expanded.
        /// </summary>
        public bool IsVisible
        {
            get { return (Parent == null) || (Parent.IsExpanded && Parent.IsVisible); }
        }

        public QuaneVelEnumNodeOnlineState OnlineState
        {
            get { return ProjectNode.OnlineState; }
        }

        /// <summary>
        /// Progress of a running device action; 0 or less hides the bar.
        /// </summary>
        public float Progress
        {
            get { return m_Progress; }
            set
            {
                if (m_Progress != value)
                {
                    bool visiblechanged = (m_Progress <= 0.0f) || (value <= 0.0f);
                    m_Progress = value;
                    OnPropertyChanged("Progress");
                    if (visiblechanged)
                    {
                        OnPropertyChanged("ProgressVisible");
                    }
                }
            }
        }

        public bool ProgressVisible
        {
            get { return m_Progress > 0.0f; }
        }

        /// <summary>
        /// Announces the values read from the project node again, after the project has changed.
        /// </summary>
        internal void Refresh()
        {
            OnPropertyChanged("Caption");
            OnPropertyChanged("Address");
            OnPropertyChanged("Channel");
            OnPropertyChanged("DeviceType");
            OnPropertyChanged("OnlineState");
            OnPropertyChanged("HasChildren");
            OnPropertyChanged("Level");
            OnPropertyChanged("Indent");
            OnPropertyChanged("IsVisible");
        }
    }
}
