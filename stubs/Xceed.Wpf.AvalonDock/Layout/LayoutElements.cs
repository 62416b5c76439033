// Stand-in for the AvalonDock layout model (root, panels, panes): plain objects that XAML and code build the layout from.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Xceed.Wpf.AvalonDock.Layout
{
    /// <summary>A node of the layout tree. Changes are reported to the root, which tells its docking manager.</summary>
    public abstract class LayoutElement : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public LayoutElement Parent { get; internal set; }

        public LayoutRoot Root
        {
            get
            {
                LayoutElement element = this;
                while (element.Parent != null)
                    element = element.Parent;
                return element as LayoutRoot;
            }
        }

        internal virtual IEnumerable<LayoutElement> ChildElements
        {
            get { return Enumerable.Empty<LayoutElement>(); }
        }

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            Root?.OnLayoutChanged(this, propertyName);
        }
    }

    /// <summary>An element that can stand in a LayoutPanel.</summary>
    public interface ILayoutPanelElement
    {
    }

    /// <summary>An element holding an ordered list of children, which get it as their Parent.</summary>
    [ContentProperty("Children")]
    public abstract class LayoutGroup<T> : LayoutElement, ILayoutPositionableElement where T : class
    {
        private GridLength m_DockWidth = new GridLength(1, GridUnitType.Star);
        private GridLength m_DockHeight = new GridLength(1, GridUnitType.Star);

        protected LayoutGroup()
        {
            Children.CollectionChanged += OnChildrenChanged;
        }

        public ObservableCollection<T> Children { get; } = new ObservableCollection<T>();

        public int ChildrenCount
        {
            get { return Children.Count; }
        }

        /// <summary>Share of its panel's width taken by this group in a horizontal panel.</summary>
        public GridLength DockWidth
        {
            get { return m_DockWidth; }
            set { m_DockWidth = value; RaisePropertyChanged("DockWidth"); }
        }

        /// <summary>Share of its panel's height taken by this group in a vertical panel.</summary>
        public GridLength DockHeight
        {
            get { return m_DockHeight; }
            set { m_DockHeight = value; RaisePropertyChanged("DockHeight"); }
        }

        internal override IEnumerable<LayoutElement> ChildElements
        {
            get { return Children.OfType<LayoutElement>(); }
        }

        private void OnChildrenChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
                foreach (LayoutElement old in e.OldItems.OfType<LayoutElement>())
                    if (old.Parent == this)
                        old.Parent = null;
            if (e.NewItems != null)
                foreach (LayoutElement added in e.NewItems.OfType<LayoutElement>())
                {
                    if (added.Parent != this)
                        (added.Parent as ILayoutContainer)?.RemoveChild(added);
                    added.Parent = this;
                }
            OnChildrenCollectionChanged();
            RaisePropertyChanged("Children");
        }

        protected virtual void OnChildrenCollectionChanged()
        {
        }
    }

    internal interface ILayoutPositionableElement
    {
        GridLength DockWidth { get; set; }

        GridLength DockHeight { get; set; }
    }

    internal interface ILayoutContainer
    {
        void RemoveChild(LayoutElement element);
    }

    /// <summary>Lays its children out side by side (Horizontal) or one above the other (Vertical).</summary>
    public class LayoutPanel : LayoutGroup<ILayoutPanelElement>, ILayoutPanelElement, ILayoutContainer
    {
        private Orientation m_Orientation = Orientation.Horizontal;

        public LayoutPanel()
        {
        }

        public LayoutPanel(ILayoutPanelElement firstChild)
        {
            Children.Add(firstChild);
        }

        public Orientation Orientation
        {
            get { return m_Orientation; }
            set { m_Orientation = value; RaisePropertyChanged("Orientation"); }
        }

        void ILayoutContainer.RemoveChild(LayoutElement element)
        {
            Children.Remove(element as ILayoutPanelElement);
        }
    }

    /// <summary>Base of the panes: a tabbed group whose selected child is shown.</summary>
    public abstract class LayoutPane<T> : LayoutGroup<T>, ILayoutPanelElement, ILayoutContainer where T : LayoutContent
    {
        public int SelectedContentIndex
        {
            get
            {
                for (int i = 0; i < Children.Count; ++i)
                    if (Children[i].IsSelected)
                        return i;
                return Children.Count > 0 ? 0 : -1;
            }
            set
            {
                for (int i = 0; i < Children.Count; ++i)
                    Children[i].IsSelected = i == value;
            }
        }

        public T SelectedContent
        {
            get { int index = SelectedContentIndex; return index >= 0 ? Children[index] : null; }
        }

        void ILayoutContainer.RemoveChild(LayoutElement element)
        {
            Children.Remove(element as T);
        }
    }

    /// <summary>A pane of tool panels.</summary>
    public class LayoutAnchorablePane : LayoutPane<LayoutAnchorable>
    {
        public LayoutAnchorablePane()
        {
        }

        public LayoutAnchorablePane(LayoutAnchorable anchorable)
        {
            Children.Add(anchorable);
        }
    }

    /// <summary>A pane of documents (anchorables may be docked there too).</summary>
    public class LayoutDocumentPane : LayoutPane<LayoutContent>
    {
        public LayoutDocumentPane()
        {
        }

        public LayoutDocumentPane(LayoutContent content)
        {
            Children.Add(content);
        }
    }

    /// <summary>
    /// The top of a layout: the docked tree under RootPanel, the hidden anchorables, which keep
    /// their content so that Show can bring them back, and (among its descendents) the contents
    /// floating in the manager's windows.
    /// </summary>
    [ContentProperty("RootPanel")]
    public class LayoutRoot : LayoutElement, ILayoutContainer
    {
        private LayoutPanel m_RootPanel;

        public LayoutRoot()
        {
            RootPanel = new LayoutPanel();
            Hidden.CollectionChanged += (s, e) =>
            {
                if (e.NewItems != null)
                    foreach (LayoutAnchorable added in e.NewItems)
                    {
                        if (added.Parent != this)
                            (added.Parent as ILayoutContainer)?.RemoveChild(added);
                        added.Parent = this;
                    }
                if (e.OldItems != null)
                    foreach (LayoutAnchorable old in e.OldItems)
                        if (old.Parent == this)
                            old.Parent = null;
                RaisePropertyChanged("Hidden");
            };
        }

        public LayoutPanel RootPanel
        {
            get { return m_RootPanel; }
            set
            {
                if (m_RootPanel != null && m_RootPanel.Parent == this)
                    m_RootPanel.Parent = null;
                m_RootPanel = value ?? new LayoutPanel();
                m_RootPanel.Parent = this;
                RaisePropertyChanged("RootPanel");
            }
        }

        public ObservableCollection<LayoutAnchorable> Hidden { get; } = new ObservableCollection<LayoutAnchorable>();

        /// <summary>The docking manager showing this layout.</summary>
        public DockingManager Manager { get; internal set; }

        internal override IEnumerable<LayoutElement> ChildElements
        {
            get
            {
                var floating = Manager?.FloatingWindows.Select(w => (LayoutElement)w.Model) ?? Enumerable.Empty<LayoutElement>();
                return new LayoutElement[] { RootPanel }.Concat(Hidden).Concat(floating);
            }
        }

        /// <summary>Raised with the changed element and the name of its changed property.</summary>
        internal event Action<LayoutElement, string> Updated;

        internal void OnLayoutChanged(LayoutElement element, string propertyName)
        {
            Updated?.Invoke(element, propertyName);
        }

        void ILayoutContainer.RemoveChild(LayoutElement element)
        {
            Hidden.Remove(element as LayoutAnchorable);
        }
    }

    public static class LayoutElementExtensions
    {
        /// <summary>Every element below this one, depth first.</summary>
        public static IEnumerable<LayoutElement> Descendents(this LayoutElement element)
        {
            foreach (var child in element.ChildElements)
            {
                yield return child;
                foreach (var below in child.Descendents())
                    yield return below;
            }
        }
    }
}
