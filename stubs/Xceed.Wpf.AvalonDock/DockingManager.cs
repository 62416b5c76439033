// Stand-in for the AvalonDock DockingManager: shows a layout tree as WPF grids of tab controls, with floating windows.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Threading;
using Xceed.Wpf.AvalonDock.Controls;
using Xceed.Wpf.AvalonDock.Layout;
using Xceed.Wpf.AvalonDock.Themes;

namespace Xceed.Wpf.AvalonDock
{
    /// <summary>
    /// Shows Layout: a panel becomes a grid of its children split by grid splitters (sized by
    /// their DockWidth or DockHeight), a pane becomes a tab control of its contents. Empty tool
    /// panes are left out. The view is rebuilt whenever the layout changes. The Theme's resource
    /// dictionary is merged into Resources.
    /// </summary>
    [ContentProperty("Layout")]
    public class DockingManager : ContentControl
    {
        public static readonly DependencyProperty LayoutProperty = DependencyProperty.Register(
            "Layout", typeof(LayoutRoot), typeof(DockingManager), new PropertyMetadata(null, OnLayoutPropertyChanged));

        public static readonly DependencyProperty ThemeProperty = DependencyProperty.Register(
            "Theme", typeof(Theme), typeof(DockingManager), new PropertyMetadata(null, OnThemePropertyChanged));

        public static readonly DependencyProperty ActiveContentProperty = DependencyProperty.Register(
            "ActiveContent", typeof(object), typeof(DockingManager), new PropertyMetadata(null, OnActiveContentPropertyChanged));

        private readonly List<LayoutFloatingWindowControl> m_FloatingWindows = new List<LayoutFloatingWindowControl>();
        private readonly List<TabItem> m_Tabs = new List<TabItem>();
        private ResourceDictionary m_ThemeResources;
        private bool m_RebuildPending;
        private bool m_Building;

        public DockingManager()
        {
            Layout = new LayoutRoot();
        }

        public LayoutRoot Layout
        {
            get { return (LayoutRoot)GetValue(LayoutProperty); }
            set { SetValue(LayoutProperty, value); }
        }

        public Theme Theme
        {
            get { return (Theme)GetValue(ThemeProperty); }
            set { SetValue(ThemeProperty, value); }
        }

        /// <summary>The Content of the active layout content.</summary>
        public object ActiveContent
        {
            get { return GetValue(ActiveContentProperty); }
            set { SetValue(ActiveContentProperty, value); }
        }

        public IEnumerable<LayoutFloatingWindowControl> FloatingWindows
        {
            get { return m_FloatingWindows.ToArray(); }
        }

        public event EventHandler ActiveContentChanged;

        private static void OnLayoutPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var manager = (DockingManager)d;
            var oldRoot = e.OldValue as LayoutRoot;
            if (oldRoot != null)
            {
                oldRoot.Updated -= manager.OnLayoutUpdated;
                oldRoot.Manager = null;
            }
            // Contents floating from the old layout leave their windows along with it.
            foreach (var window in manager.m_FloatingWindows.ToList())
                manager.Unfloat(window.Model);

            var newRoot = e.NewValue as LayoutRoot;
            if (newRoot != null)
            {
                newRoot.Manager = manager;
                newRoot.Updated += manager.OnLayoutUpdated;
            }
            manager.Rebuild();
        }

        private static void OnThemePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var manager = (DockingManager)d;
            if (manager.m_ThemeResources != null)
                manager.Resources.MergedDictionaries.Remove(manager.m_ThemeResources);
            manager.m_ThemeResources = null;
            var theme = e.NewValue as Theme;
            if (theme != null)
            {
                manager.m_ThemeResources = new ResourceDictionary { Source = theme.GetResourceUri() };
                manager.Resources.MergedDictionaries.Add(manager.m_ThemeResources);
            }
        }

        private static void OnActiveContentPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var manager = (DockingManager)d;
            var model = manager.AllContents().FirstOrDefault(c => c.Content == e.NewValue && e.NewValue != null);
            foreach (var content in manager.AllContents())
                content.IsActive = content == model;
            manager.ActiveContentChanged?.Invoke(manager, EventArgs.Empty);
        }

        private IEnumerable<LayoutContent> AllContents()
        {
            return Layout?.Descendents().OfType<LayoutContent>().ToList() ?? new List<LayoutContent>();
        }

        internal void OnContentActivated(LayoutContent content, bool isActive)
        {
            if (isActive)
                ActiveContent = content.Content;
            else if (ActiveContent == content.Content)
                ActiveContent = null;
        }

        internal void Float(LayoutContent content)
        {
            content.FloatingManager = this;
            var window = new LayoutFloatingWindowControl(content) { Owner = Window.GetWindow(this) };
            m_FloatingWindows.Add(window);
            window.Show();
        }

        internal void Unfloat(LayoutContent content)
        {
            var window = m_FloatingWindows.FirstOrDefault(w => w.Model == content);
            content.FloatingManager = null;
            if (window == null)
                return;
            m_FloatingWindows.Remove(window);
            window.CloseFromModel();
        }

        private void OnLayoutUpdated(LayoutElement element, string propertyName)
        {
            // Selection and activation only move the shown tab; everything else rebuilds the view.
            if (propertyName == "IsActive")
                return;
            if (propertyName == "IsSelected")
            {
                var tab = m_Tabs.FirstOrDefault(t => t.Tag == element);
                if (tab != null && ((LayoutContent)element).IsSelected && !m_Building)
                {
                    m_Building = true;
                    tab.IsSelected = true;
                    m_Building = false;
                }
                return;
            }
            if (m_Building || m_RebuildPending)
                return;
            m_RebuildPending = true;
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                m_RebuildPending = false;
                Rebuild();
            }));
        }

        private void Rebuild()
        {
            m_Building = true;
            foreach (var tab in m_Tabs)
                tab.Content = null;
            m_Tabs.Clear();
            Content = Layout != null ? BuildElement(Layout.RootPanel) : null;
            m_Building = false;
        }

        private UIElement BuildElement(ILayoutPanelElement element)
        {
            var panel = element as LayoutPanel;
            if (panel != null)
                return BuildPanel(panel);
            var anchorablePane = element as LayoutAnchorablePane;
            if (anchorablePane != null)
                return anchorablePane.Children.Count > 0 ? BuildPane(anchorablePane.Children) : null;
            var documentPane = element as LayoutDocumentPane;
            return documentPane != null ? BuildPane(documentPane.Children) : null;
        }

        private UIElement BuildPanel(LayoutPanel panel)
        {
            bool horizontal = panel.Orientation == Orientation.Horizontal;
            var grid = new Grid();
            foreach (var child in panel.Children)
            {
                var view = BuildElement(child);
                if (view == null)
                    continue;
                var group = (ILayoutPositionableElement)child;
                GridLength size = horizontal ? group.DockWidth : group.DockHeight;
                // Dragging these splitters resizes only this grid's own rows or columns and never
                // writes back to the children's DockWidth or DockHeight, so the next rebuild and
                // any saved layout return to the model's sizes; AvalonDock instead stores a
                // dragged size in the model.
                if (grid.Children.Count > 0)
                    AddCell(grid, horizontal, GridLength.Auto, new GridSplitter
                    {
                        ResizeBehavior = GridResizeBehavior.PreviousAndNext,
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Stretch,
                        Width = horizontal ? 4 : double.NaN,
                        Height = horizontal ? double.NaN : 4
                    });
                AddCell(grid, horizontal, size, view);
            }
            return grid.Children.Count > 0 ? grid : null;
        }

        private static void AddCell(Grid grid, bool horizontal, GridLength size, UIElement view)
        {
            if (horizontal)
            {
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = size });
                Grid.SetColumn(view, grid.ColumnDefinitions.Count - 1);
            }
            else
            {
                grid.RowDefinitions.Add(new RowDefinition { Height = size });
                Grid.SetRow(view, grid.RowDefinitions.Count - 1);
            }
            grid.Children.Add(view);
        }

        private UIElement BuildPane(IEnumerable<LayoutContent> contents)
        {
            var tabs = new TabControl();
            foreach (var content in contents)
            {
                var tab = new TabItem { Header = content.Title, Content = content.Content, ToolTip = content.ToolTip, Tag = content };
                m_Tabs.Add(tab);
                tabs.Items.Add(tab);
                if (content.IsSelected)
                    tabs.SelectedItem = tab;
            }
            tabs.SelectionChanged += (s, e) =>
            {
                if (e.OriginalSource != tabs || m_Building)
                    return;
                var model = (tabs.SelectedItem as TabItem)?.Tag as LayoutContent;
                if (model != null)
                    model.IsActive = true;
            };
            return tabs;
        }
    }
}
