// Stand-in for the AvalonDock layout contents (LayoutContent, LayoutAnchorable, LayoutDocument): what a pane shows as a tab.
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Markup;
using System.Windows.Media;

namespace Xceed.Wpf.AvalonDock.Layout
{
    /// <summary>
    /// One tab of the layout. Close removes it (unless a Closing handler cancels); Float moves it
    /// into its own window and Dock puts it back where it was.
    /// </summary>
    [ContentProperty("Content")]
    public abstract class LayoutContent : LayoutElement
    {
        private string m_Title;
        private object m_Content;
        private bool m_IsSelected;
        private bool m_IsActive;
        private ImageSource m_IconSource;
        private object m_ToolTip;

        public string Title
        {
            get { return m_Title; }
            // Raises PropertyChanged even when the title stays the same, unlike AvalonDock, which
            // raises it only on a change; Content, IconSource and ToolTip below do the same.
            set { m_Title = value; RaisePropertyChanged("Title"); }
        }

        public object Content
        {
            get { return m_Content; }
            set { m_Content = value; RaisePropertyChanged("Content"); }
        }

        /// <summary>The key that layout serialization matches saved tabs against.</summary>
        public string ContentId { get; set; }

        /// <summary>
        /// Setting this or CanFloat raises no PropertyChanged in this stub, unlike AvalonDock,
        /// which notifies on a change.
        /// </summary>
        public bool CanClose { get; set; } = true;

        public bool CanFloat { get; set; } = true;

        public ImageSource IconSource
        {
            get { return m_IconSource; }
            set { m_IconSource = value; RaisePropertyChanged("IconSource"); }
        }

        public object ToolTip
        {
            get { return m_ToolTip; }
            set { m_ToolTip = value; RaisePropertyChanged("ToolTip"); }
        }

        /// <summary>Whether this is the shown tab of its pane; selecting it unselects its siblings.</summary>
        public bool IsSelected
        {
            get { return m_IsSelected; }
            set
            {
                if (m_IsSelected == value)
                    return;
                m_IsSelected = value;
                if (value && Parent is ILayoutContainer)
                    foreach (var sibling in SiblingContents().Where(c => c != this))
                        sibling.IsSelected = false;
                RaisePropertyChanged("IsSelected");
            }
        }

        /// <summary>Whether this is the docking manager's active content; activating it also selects it.</summary>
        public bool IsActive
        {
            get { return m_IsActive; }
            set
            {
                if (m_IsActive == value)
                    return;
                m_IsActive = value;
                if (value)
                    IsSelected = true;
                Manager?.OnContentActivated(this, value);
                RaisePropertyChanged("IsActive");
            }
        }

        public bool IsFloating
        {
            get { return FloatingManager != null; }
        }

        public event EventHandler<CancelEventArgs> Closing;

        public event EventHandler Closed;

        internal LayoutElement PreviousContainer { get; set; }

        internal int PreviousIndex { get; set; }

        internal DockingManager FloatingManager { get; set; }

        internal DockingManager Manager
        {
            get { return FloatingManager ?? Root?.Manager; }
        }

        private System.Collections.Generic.IEnumerable<LayoutContent> SiblingContents()
        {
            var anchorablePane = Parent as LayoutAnchorablePane;
            if (anchorablePane != null)
                return anchorablePane.Children;
            var documentPane = Parent as LayoutDocumentPane;
            return documentPane != null ? documentPane.Children : Enumerable.Empty<LayoutContent>();
        }

        /// <summary>Takes this content out of its pane (or window), remembering where it was.</summary>
        internal void Detach()
        {
            if (FloatingManager != null)
            {
                FloatingManager.Unfloat(this);
                return;
            }
            var container = Parent as ILayoutContainer;
            if (container == null)
                return;
            PreviousContainer = Parent;
            PreviousIndex = SiblingContents().ToList().IndexOf(this);
            container.RemoveChild(this);
        }

        /// <summary>Puts this content back into its previous pane, or the first fitting pane of the layout.</summary>
        internal void Reattach(LayoutRoot root)
        {
            var pane = PreviousContainer;
            if (pane == null || pane.Root != root)
                pane = root?.Descendents().FirstOrDefault(e => this is LayoutAnchorable ? e is LayoutAnchorablePane : e is LayoutDocumentPane);
            if (pane == null && root != null)
            {
                pane = this is LayoutAnchorable ? (LayoutElement)new LayoutAnchorablePane() : new LayoutDocumentPane();
                root.RootPanel.Children.Add((ILayoutPanelElement)pane);
            }

            var anchorablePane = pane as LayoutAnchorablePane;
            if (anchorablePane != null)
                anchorablePane.Children.Insert(Math.Max(0, Math.Min(PreviousIndex, anchorablePane.Children.Count)), (LayoutAnchorable)this);
            var documentPane = pane as LayoutDocumentPane;
            if (documentPane != null)
                documentPane.Children.Insert(Math.Max(0, Math.Min(PreviousIndex, documentPane.Children.Count)), this);
            IsSelected = true;
        }

        public virtual void Close()
        {
            var args = new CancelEventArgs();
            Closing?.Invoke(this, args);
            if (args.Cancel)
                return;
            Detach();
            PreviousContainer = null;
            if (IsActive)
                IsActive = false;
            Closed?.Invoke(this, EventArgs.Empty);
        }

        public void Float()
        {
            var manager = Manager;
            if (manager == null || IsFloating || !CanFloat)
                return;
            Detach();
            manager.Float(this);
        }

        public void Dock()
        {
            if (!IsFloating)
                return;
            var manager = FloatingManager;
            manager.Unfloat(this);
            Reattach(manager.Layout);
        }
    }

    /// <summary>A tool panel. Hiding keeps it in the root's Hidden list so Show can bring it back.</summary>
    public class LayoutAnchorable : LayoutContent
    {
        public bool CanHide { get; set; } = true;

        public bool CanAutoHide { get; set; } = true;

        public bool IsHidden
        {
            get { return Parent is LayoutRoot; }
        }

        /// <summary>Whether the panel shows, docked or floating. Setting it shows or hides it.</summary>
        public bool IsVisible
        {
            get { return !IsHidden && (Parent != null || IsFloating); }
            set { if (value) Show(); else Hide(); }
        }

        public event EventHandler<CancelEventArgs> Hiding;

        public event EventHandler IsVisibleChanged;

        public void Hide()
        {
            if (IsHidden)
                return;
            var args = new CancelEventArgs();
            Hiding?.Invoke(this, args);
            if (args.Cancel)
                return;
            var root = Root ?? FloatingManager?.Layout;
            Detach();
            if (root == null)
                return;
            root.Hidden.Add(this);
            IsVisibleChanged?.Invoke(this, EventArgs.Empty);
        }

        public void Show()
        {
            if (!IsHidden)
                return;
            var root = (LayoutRoot)Parent;
            root.Hidden.Remove(this);
            Reattach(root);
            IsVisibleChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Adds this panel to the manager's layout: into the first anchorable pane, or a new pane at the given side.</summary>
        public void AddToLayout(DockingManager manager, AnchorableShowStrategy strategy)
        {
            // A panel that is already docked, hidden or floating is left as it is here, unlike
            // AvalonDock, which throws InvalidOperationException for a panel that is visible or
            // hidden.
            if (Parent != null || IsFloating)
                return;
            var root = manager.Layout;
            var pane = root.Descendents().OfType<LayoutAnchorablePane>().FirstOrDefault();
            if (pane == null)
            {
                pane = new LayoutAnchorablePane();
                if ((strategy & (AnchorableShowStrategy.Left | AnchorableShowStrategy.Top)) != 0)
                    root.RootPanel.Children.Insert(0, pane);
                else
                    root.RootPanel.Children.Add(pane);
            }
            pane.Children.Add(this);
            IsSelected = true;
        }

        public override void Close()
        {
            var wasHidden = IsHidden;
            base.Close();
            if (!wasHidden && Parent == null)
                IsVisibleChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>A document tab.</summary>
    public class LayoutDocument : LayoutContent
    {
    }

    [Flags]
    public enum AnchorableShowStrategy : byte
    {
        Most = 1,
        Left = 2,
        Right = 4,
        Top = 16,
        Bottom = 32
    }
}
