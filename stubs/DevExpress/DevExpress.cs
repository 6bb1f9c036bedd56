// Stand-in for the DevExpress WPF library (DevExpress.Xpf.*): only the members the frame calls, built on
// plain WPF controls. A DocumentGroup shows its panels as tabs; DockLayoutManager places the items of its
// ItemsSource through the ILayoutAdapter set with MVVMHelper.LayoutAdapter and raises DockItemClosing and
// DockItemActivating when a tab is closed or selected.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;
using DevExpress.Xpf.Docking.Base;

[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/docking", "DevExpress.Xpf.Docking")]

namespace DevExpress.Xpf.Core
{
    public static class ApplicationThemeHelper
    {
        /// <summary>
        /// The stand-in has a single look (the frame's own dictionaries give the colours), so there is
        /// no theme name to load or apply.
        /// </summary>
        public static void UpdateApplicationThemeName()
        {
        }
    }
}

namespace DevExpress.Xpf.Grid
{
    // clsVMAbout.cs imports this namespace but uses none of its types; this marker only keeps the import valid.
    internal static class NamespaceMarker
    {
    }
}

namespace DevExpress.Xpf.Docking.Base
{
    public class ItemCancelEventArgs : CancelEventArgs
    {
        public ItemCancelEventArgs(BaseLayoutItem item)
        {
            Item = item;
        }

        public BaseLayoutItem Item { get; private set; }
    }
}

namespace DevExpress.Xpf.Docking
{
    /// <summary>
    /// Names the group (by its x:Name) that an ItemsSource item of the DockLayoutManager is placed in.
    /// </summary>
    public interface ILayoutAdapter
    {
        string Resolve(DockLayoutManager owner, object item);
    }

    public static class MVVMHelper
    {
        public static readonly DependencyProperty LayoutAdapterProperty = DependencyProperty.RegisterAttached("LayoutAdapter",
            typeof(ILayoutAdapter), typeof(MVVMHelper), new PropertyMetadata(null, (d, e) => (d as DockLayoutManager)?.SyncItems()));

        public static ILayoutAdapter GetLayoutAdapter(DependencyObject obj)
        {
            return (ILayoutAdapter)obj.GetValue(LayoutAdapterProperty);
        }

        public static void SetLayoutAdapter(DependencyObject obj, ILayoutAdapter value)
        {
            obj.SetValue(LayoutAdapterProperty, value);
        }
    }

    public class BaseLayoutItem : ContentControl
    {
        public static readonly DependencyProperty CaptionProperty = DependencyProperty.Register("Caption", typeof(object), typeof(BaseLayoutItem));

        public object Caption
        {
            get { return GetValue(CaptionProperty); }
            set { SetValue(CaptionProperty, value); }
        }

        internal DockLayoutManager Manager
        {
            get
            {
                DependencyObject obj = this;
                while (obj != null && !(obj is DockLayoutManager))
                    obj = VisualTreeHelper.GetParent(obj) ?? LogicalTreeHelper.GetParent(obj);
                return obj as DockLayoutManager;
            }
        }
    }

    public class ContentItem : BaseLayoutItem
    {
    }

    public class DocumentPanel : ContentItem
    {
    }

    /// <summary>
    /// Shows its items side by side.
    /// </summary>
    [ContentProperty("Items")]
    public class LayoutGroup : BaseLayoutItem
    {
        public LayoutGroup()
        {
            Content = CreateHost();
        }

        public ObservableCollection<BaseLayoutItem> Items { get; } = new ObservableCollection<BaseLayoutItem>();

        protected virtual FrameworkElement CreateHost()
        {
            FrameworkElementFactory panel = new FrameworkElementFactory(typeof(UniformGrid));
            panel.SetValue(UniformGrid.RowsProperty, 1);
            return new ItemsControl { ItemsSource = Items, ItemsPanel = new ItemsPanelTemplate(panel) };
        }
    }

    /// <summary>
    /// Shows its items as tabs, each with a close button; selecting a tab activates its item.
    /// </summary>
    public class DocumentGroup : LayoutGroup
    {
        private TabControl m_Tabs;

        public DocumentGroup()
        {
            Items.CollectionChanged += Items_CollectionChanged;
        }

        protected override FrameworkElement CreateHost()
        {
            m_Tabs = new TabControl();
            m_Tabs.SelectionChanged += Tabs_SelectionChanged;
            return m_Tabs;
        }

        internal bool Select(BaseLayoutItem item)
        {
            TabItem tab = m_Tabs.Items.Cast<TabItem>().FirstOrDefault(t => t.Content == item);
            if (tab != null && tab == m_Tabs.SelectedItem)
                Manager?.Activate(item);
            else if (tab != null)
                m_Tabs.SelectedItem = tab;
            return tab != null;
        }

        private void Items_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            foreach (TabItem tab in m_Tabs.Items.Cast<TabItem>().ToList())
            {
                if (!Items.Contains(tab.Content))
                {
                    tab.Content = null;
                    m_Tabs.Items.Remove(tab);
                }
            }
            foreach (BaseLayoutItem item in Items)
            {
                if (!m_Tabs.Items.Cast<TabItem>().Any(t => t.Content == item))
                {
                    TextBlock caption = new TextBlock { VerticalAlignment = VerticalAlignment.Center };
                    caption.SetBinding(TextBlock.TextProperty, new Binding("Caption") { Source = item });
                    Button close = new Button { Content = "\u00D7", Margin = new Thickness(6, 0, 0, 0), Padding = new Thickness(3, 0, 3, 0) };
                    close.Click += (s, a) => Manager?.CloseItem(item);
                    StackPanel header = new StackPanel { Orientation = Orientation.Horizontal };
                    header.Children.Add(caption);
                    header.Children.Add(close);
                    m_Tabs.Items.Add(new TabItem { Header = header, Content = item });
                }
            }
        }

        private void Tabs_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selectors inside a document raise SelectionChanged too; only the tab strip's own counts.
            if (e.OriginalSource != m_Tabs || e.AddedItems.Count == 0)
                return;
            DockLayoutManager manager = Manager;
            BaseLayoutItem item = (BaseLayoutItem)((TabItem)e.AddedItems[0]).Content;
            if (manager != null && !manager.Activate(item))
            {
                // Activation cancelled: the previous tab stays selected.
                m_Tabs.SelectionChanged -= Tabs_SelectionChanged;
                m_Tabs.SelectedItem = e.RemovedItems.Count > 0 ? e.RemovedItems[0] : null;
                m_Tabs.SelectionChanged += Tabs_SelectionChanged;
            }
        }
    }

    public class DockController
    {
        private readonly DockLayoutManager m_Owner;
        private BaseLayoutItem m_ActiveItem;

        internal DockController(DockLayoutManager owner)
        {
            m_Owner = owner;
        }

        /// <summary>
        /// Setting it selects the item's tab, which raises DockItemActivating.
        /// </summary>
        public BaseLayoutItem ActiveItem
        {
            get { return m_ActiveItem; }
            set
            {
                if (value != m_ActiveItem && (value == null || !m_Owner.GetGroups().Any(g => g.Select(value))))
                    m_ActiveItem = value;
            }
        }

        internal void SetActive(BaseLayoutItem item)
        {
            m_ActiveItem = item;
        }
    }

    /// <summary>
    /// Holds the layout (its content, a LayoutGroup) and places a DocumentPanel for each item of
    /// ItemsSource in the group the layout adapter names; panels go when their item leaves ItemsSource.
    /// </summary>
    public class DockLayoutManager : ContentControl
    {
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(IEnumerable),
            typeof(DockLayoutManager), new PropertyMetadata(null, ItemsSource_Changed));

        private readonly List<DocumentPanel> m_Generated = new List<DocumentPanel>();

        public DockLayoutManager()
        {
            DockController = new DockController(this);
            // The layout's groups may be filled after ItemsSource is bound; items are placed again once loaded.
            Loaded += (s, e) => SyncItems();
        }

        public event EventHandler<ItemCancelEventArgs> DockItemClosing;
        public event EventHandler<ItemCancelEventArgs> DockItemActivating;

        public DockController DockController { get; private set; }

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        private static void ItemsSource_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DockLayoutManager manager = (DockLayoutManager)d;
            if (e.OldValue is INotifyCollectionChanged oldlist)
                oldlist.CollectionChanged -= manager.ItemsSource_CollectionChanged;
            if (e.NewValue is INotifyCollectionChanged newlist)
                newlist.CollectionChanged += manager.ItemsSource_CollectionChanged;
            manager.SyncItems();
        }

        private void ItemsSource_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            SyncItems();
        }

        internal void SyncItems()
        {
            List<object> source = ItemsSource?.Cast<object>().ToList() ?? new List<object>();
            foreach (DocumentPanel panel in m_Generated.Where(p => !source.Contains(p.Content)).ToList())
                Remove(panel);

            ILayoutAdapter adapter = MVVMHelper.GetLayoutAdapter(this);
            foreach (object item in source.Where(i => !m_Generated.Any(p => p.Content == i)))
            {
                string groupname = adapter?.Resolve(this, item);
                LayoutGroup group = GetGroups().FirstOrDefault(g => g.Name == groupname);
                if (group != null)
                {
                    DocumentPanel panel = new DocumentPanel { Content = item, DataContext = item };
                    m_Generated.Add(panel);
                    group.Items.Add(panel);
                }
            }
        }

        internal IEnumerable<DocumentGroup> GetGroups()
        {
            return DockLayoutManagerExtension.GetItems(this).OfType<DocumentGroup>();
        }

        /// <summary>
        /// Raises DockItemActivating; false when a handler cancelled it.
        /// </summary>
        internal bool Activate(BaseLayoutItem item)
        {
            ItemCancelEventArgs e = new ItemCancelEventArgs(item);
            DockItemActivating?.Invoke(this, e);
            if (!e.Cancel)
                DockController.SetActive(item);
            return !e.Cancel;
        }

        /// <summary>
        /// Raises DockItemClosing and removes the item unless a handler cancelled it.
        /// </summary>
        internal void CloseItem(BaseLayoutItem item)
        {
            ItemCancelEventArgs e = new ItemCancelEventArgs(item);
            DockItemClosing?.Invoke(this, e);
            if (!e.Cancel)
                Remove(item);
        }

        private void Remove(BaseLayoutItem item)
        {
            foreach (LayoutGroup group in DockLayoutManagerExtension.GetItems(this).OfType<LayoutGroup>())
                group.Items.Remove(item);
            if (m_Generated.Remove(item as DocumentPanel))
                Release(item);
            if (DockController.ActiveItem == item)
                DockController.SetActive(null);
        }

        /// <summary>
        /// A panel taken out lets go of the elements its tree shows, so they can be shown elsewhere.
        /// </summary>
        private static void Release(DependencyObject obj)
        {
            for (int i = VisualTreeHelper.GetChildrenCount(obj) - 1; i >= 0; i--)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                if (child is ContentControl control && control.Content is UIElement)
                    control.Content = null;
                else if (child is ContentPresenter presenter && presenter.Content is UIElement)
                    presenter.Content = null;
                else
                    Release(child);
            }
        }
    }

    public static class DockLayoutManagerExtension
    {
        /// <summary>
        /// Every item of the layout: the root group and, depth first, all groups and panels in it.
        /// </summary>
        public static BaseLayoutItem[] GetItems(this DockLayoutManager manager)
        {
            List<BaseLayoutItem> list = new List<BaseLayoutItem>();
            AddItems(manager.Content as BaseLayoutItem, list);
            return list.ToArray();
        }

        private static void AddItems(BaseLayoutItem item, List<BaseLayoutItem> list)
        {
            if (item == null)
                return;
            list.Add(item);
            if (item is LayoutGroup group)
            {
                foreach (BaseLayoutItem child in group.Items)
                    AddItems(child, list);
            }
        }
    }
}
