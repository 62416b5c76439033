/*
 * Draws a scrollable tree of TreeViewNode rows itself and turns mouse clicks into expand, collapse
 * and select actions. Every paint, hit test and height query rebuilds the flat row list from
 * TopNodes by walking expanded nodes, so a row's top is always its index times ItemHeight plus
 * ScrollOffset. Changes to TopNodes stamp every node with this tree and raise
 * ContentHeightChanged, as does toggling an arrow, so the owner can resize the attached ScrollBar.
 * The wheel then steps that ScrollBar, and its Value is mapped back to ScrollOffset.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace UiLibrary.Controls
{
    /// <summary>
    /// Owner-drawn tree of TreeViewNodes. Clicking a node's arrow expands or collapses it,
    /// clicking the node selects it. ScrollOffset is zero or negative; the wheel moves the attached
    /// ScrollBar.
    /// </summary>
    [System.ComponentModel.ToolboxItem(false)]
    public class TreeView : Control
    {
        /// <summary>
        /// Width of the arrow hit area left of a node's text; at every level the text starts right
        /// after this slot.
        /// </summary>
        private const int ArrowWidth = 16;

        /// <summary>
        /// Pixel shift of all rows; painting and hit tests both add it to i * ItemHeight.
        /// </summary>
        private int scrollOffset;

        public TreeView()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
            var topNodes = new ObservableCollection<TreeViewNode>();
            topNodes.CollectionChanged += (sender, args) =>
            {
                // Walks the whole tree, collapsed branches included, so nodes nested under a newly
                // added top node also get their Tree set; nodes removed from the collection are
                // not reset here.
                AllNodes(TopNodes).ToList().ForEach(node => node.Tree = this);
                OnContentHeightChanged();
                Invalidate();
            };
            // Typed as Collection, but the object is the observable one, so Add, Remove and Clear
            // through TopNodes all reach the handler above.
            TopNodes = topNodes;
        }

        public class NodeSelectedEventArgs : EventArgs
        {
            public NodeSelectedEventArgs(TreeViewNode node)
            {
                Node = node;
            }

            public TreeViewNode Node { get; }

            public string NodeText => Node.Text;
        }

        public event EventHandler<NodeSelectedEventArgs> NodeSelected;

        public event EventHandler ContentHeightChanged;

        public Collection<TreeViewNode> TopNodes { get; }

        public Color SelectedBackColor { get; set; } = SystemColors.Highlight;

        public Color SelectedForeColor { get; set; } = SystemColors.HighlightText;

        public int IndentPerLevel { get; set; } = 16;

        public int ItemHeight { get; set; } = 20;

        public ScrollBar ScrollBar { get; set; }

        public int ScrollOffset
        {
            get { return scrollOffset; }
            set
            {
                scrollOffset = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Example: three top nodes, one of them expanded with two children, give five rows, so 5 *
        /// 20 = 100 pixels with the default ItemHeight.
        /// </summary>
        public int ContentHeight => VisibleNodes.Count * ItemHeight;

        private List<TreeViewNode> VisibleNodes
        {
            get
            {
                var nodes = new List<TreeViewNode>();
                // Preorder walk: a node comes before its children, a collapsed node's descendants
                // are skipped, and null entries are dropped at every level.
                void Add(IEnumerable<TreeViewNode> level)
                {
                    foreach (var node in level.Where(n => n != null))
                    {
                        nodes.Add(node);
                        if (node.IsExpanded)
                        {
                            Add(node.Children);
                        }
                    }
                }
                Add(TopNodes);
                return nodes;
            }
        }

        internal void DeselectAll()
        {
            // Clears hidden nodes too, so a collapsed branch cannot keep a selection.
            AllNodes(TopNodes).ToList().ForEach(node => node.IsSelected = false);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var nodes = VisibleNodes;
            for (int i = 0; i < nodes.Count; i++)
            {
                var node = nodes[i];
                // Rows are laid top to bottom from scrollOffset; with ItemHeight 20 and offset
                // -40, row 3 starts at y 20.
                var bounds = new Rectangle(0, scrollOffset + i * ItemHeight, ClientSize.Width, ItemHeight);
                if (!bounds.IntersectsWith(e.ClipRectangle))
                {
                    continue;
                }
                if (node.IsSelected)
                {
                    using (var brush = new SolidBrush(SelectedBackColor))
                    {
                        e.Graphics.FillRectangle(brush, bounds);
                    }
                }
                Color color = node.IsSelected ? SelectedForeColor : ForeColor;
                // The indent grows by IndentPerLevel per Level; the arrow sits in the ArrowWidth
                // slot at that indent, and the text starts right of the slot.
                int left = node.Level * IndentPerLevel;
                if (node.Children.Count > 0)
                {
                    int cx = left + ArrowWidth / 2;
                    int cy = bounds.Top + ItemHeight / 2;
                    // Expanded nodes get a downward triangle and collapsed ones a right-pointing
                    // one, both about 8 pixels across and centered in the slot.
                    Point[] arrow = node.IsExpanded
                        ? new[] { new Point(cx - 4, cy - 2), new Point(cx + 4, cy - 2), new Point(cx, cy + 3) }
                        : new[] { new Point(cx - 2, cy - 4), new Point(cx - 2, cy + 4), new Point(cx + 3, cy) };
                    using (var brush = new SolidBrush(color))
                    {
                        e.Graphics.FillPolygon(brush, arrow);
                    }
                }
                // Width is clamped at zero so that a deep node in a narrow control gives no
                // negative rectangle; NoPrefix shows ampersands as written.
                TextRenderer.DrawText(e.Graphics, node.DisplayText, Font,
                    new Rectangle(left + ArrowWidth, bounds.Top, Math.Max(0, bounds.Width - left - ArrowWidth), ItemHeight), color,
                    TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
            var nodes = VisibleNodes;
            // Example: with offset -40 and ItemHeight 20, a click at y 15 gives (15 + 40) / 20 =
            // 2, the third row.
            int index = (e.Y - scrollOffset) / ItemHeight;
            // The y check rejects clicks above the first row, because integer division would round
            // a small negative value such as -5 / 20 to row 0.
            if (e.Button != MouseButtons.Left || e.Y < scrollOffset || index >= nodes.Count)
            {
                return;
            }
            var node = nodes[index];
            int left = node.Level * IndentPerLevel;
            // Only the arrow slot of a node with children toggles it; a click anywhere else in the
            // row, including its indent, selects the node.
            if (node.Children.Count > 0 && e.X >= left && e.X < left + ArrowWidth)
            {
                node.IsExpanded = !node.IsExpanded;
                OnContentHeightChanged();
                Invalidate();
            }
            else if (!node.IsSelected)
            {
                // Clicking a node that is already selected raises no event, and this method does
                // not clear other selections itself.
                node.IsSelected = true;
                NodeSelected?.Invoke(this, new NodeSelectedEventArgs(node));
            }
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            if (ScrollBar != null && ScrollBar.Enabled)
            {
                // Moves one row per wheel event whatever the delta's size; a positive delta
                // scrolls up by lowering Value.
                ScrollBar.Value -= Math.Sign(e.Delta);
                // Value counts rows scrolled, so Value 3 gives an offset of -60 with ItemHeight
                // 20.
                ScrollOffset = -ItemHeight * ScrollBar.Value;
            }
        }

        private void OnContentHeightChanged()
        {
            ContentHeightChanged?.Invoke(this, EventArgs.Empty);
        }

        private static IEnumerable<TreeViewNode> AllNodes(IEnumerable<TreeViewNode> nodes)
        {
            // Recursive preorder flattening of each node and all of its descendants, whether or
            // not they are expanded.
            return nodes.Where(node => node != null).SelectMany(node => new[] { node }.Concat(AllNodes(node.Children)));
        }
    }
}
