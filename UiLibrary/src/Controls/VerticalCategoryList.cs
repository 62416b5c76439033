/*
 * Draws a flat, indented list of category and item rows and handles highlighting, clicking,
 * collapsing and dragging items out. Items holds every entry in display order, and UpdateLayout
 * filters it into visibleItems; painting, hit tests, ContentHeight and HighlightedItemIndex all
 * index into that filtered list. Only SearchText and category toggles run UpdateLayout here, so
 * callers must run it themselves after changing Items. A press records the item and the point:
 * moving past half the system drag size starts a drag of the item's Data, and releasing over the
 * same item counts as a click. ContentHeightChanged fires whenever the number of shown rows may
 * change, so the owner can adjust scrolling.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace UiLibrary.Controls
{
    /// <summary>
    /// Owner-drawn list of categories and their items, with a search filter, keyboard highlight and
    /// dragging of draggable items. ScrollOffset is zero or negative: the rows move up by it.
    /// </summary>
    public class VerticalCategoryList : Control
    {
        /// <summary>
        /// Each row is ItemHeight tall with a SeparatorHeight gap below it, so row i starts at i *
        /// 21 plus ScrollOffset.
        /// </summary>
        public const int ItemHeight = 20;
        public const int SeparatorHeight = 1;
        private const int IndentWidth = 14;
        /// <summary>
        /// Text starts this far right of the row's indent; the space before it holds the category
        /// arrow, centered at indent + 8.
        /// </summary>
        private const int TextLeft = 18;

        /// <summary>
        /// The rows now shown, rebuilt by UpdateLayout; every index in this class refers to this
        /// list, not to Items.
        /// </summary>
        private readonly List<VerticalCategoryListItem> visibleItems = new List<VerticalCategoryListItem>();
        /// <summary>
        /// Item under the last mouse press, or null if the press missed every row; it is cleared on
        /// release or once a drag starts, so one press gives at most one click or one drag.
        /// </summary>
        private VerticalCategoryListItem pressedItem;
        private Point pressedLocation;
        private string searchText = string.Empty;
        private int scrollOffset;

        public VerticalCategoryList()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
        }

        public class ItemClickedEventArgs : EventArgs
        {
            public ItemClickedEventArgs(VerticalCategoryListItem clickedItem)
            {
                ClickedItem = clickedItem;
            }

            public VerticalCategoryListItem ClickedItem { get; }
        }

        public event EventHandler<ItemClickedEventArgs> ItemClicked;

        public event EventHandler<ItemClickedEventArgs> ItemDoubleClicked;

        public event EventHandler<ItemClickedEventArgs> ItemRightClicked;

        public event EventHandler ContentHeightChanged;

        public List<VerticalCategoryListItem> Items { get; } = new List<VerticalCategoryListItem>();

        public Color HighlightedForeColor { get; set; }

        public Color DisabledColor { get; set; } = SystemColors.GrayText;

        /// <summary>
        /// Cursor shown over an enabled item that can be clicked.
        /// </summary>
        public Cursor ClickableItemCursor { get; set; } = Cursors.Hand;

        /// <summary>
        /// Tells whether an item matches the search text; the default matches the text, ignoring
        /// case.
        /// </summary>
        public Func<VerticalCategoryListItem, string, bool> SearchFilter { get; set; } =
            (item, text) => item.Text.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0;

        public string SearchText
        {
            get { return searchText; }
            set
            {
                // Null is stored as empty, which turns searching off; the highlight resets because
                // row indices change with the filter.
                searchText = value ?? string.Empty;
                HighlightedItemIndex = -1;
                UpdateLayout();
                OnContentHeightChanged(EventArgs.Empty);
                Invalidate();
            }
        }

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
        /// Index among the shown rows, or -1.
        /// </summary>
        public int HighlightedItemIndex { get; private set; } = -1;

        /// <summary>
        /// Example: 10 shown rows give 10 * 21 = 210 pixels, counting a separator under the last
        /// row as well.
        /// </summary>
        public int ContentHeight => visibleItems.Count * (ItemHeight + SeparatorHeight);

        public int ContentWidth
        {
            get
            {
                if (visibleItems.Count == 0)
                {
                    return 0;
                }
                // Width of the widest row, its indent plus its text measured in the current Font;
                // every shown row is measured again on each call.
                return visibleItems.Max(item => TextLeft + item.Level * IndentWidth + TextRenderer.MeasureText(item.Text ?? string.Empty, Font).Width);
            }
        }

        public void OnContentHeightChanged(EventArgs e)
        {
            ContentHeightChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Rebuilds the shown rows: categories that are not inside a collapsed category, and items
        /// that also pass the search; a category with nothing to show under it is hidden while
        /// searching.
        /// </summary>
        public void UpdateLayout()
        {
            visibleItems.Clear();
            bool searching = searchText.Length > 0;
            // Rows keep Items order, so children appear under their category only if Items lists
            // them after it.
            foreach (var item in Items)
            {
                // Anything below a collapsed ancestor stays hidden, even when it matches the
                // search.
                if (IsInsideCollapsed(item))
                {
                    continue;
                }
                if (item.IsCategory)
                {
                    // While searching, a category shows only if some non-category item anywhere
                    // below it matches; this scans all Items for each category.
                    if (!searching || Items.Any(child => !child.IsCategory && IsUnder(child, item) && SearchFilter(child, searchText)))
                    {
                        visibleItems.Add(item);
                    }
                }
                else if (!searching || SearchFilter(item, searchText))
                {
                    visibleItems.Add(item);
                }
            }
            // Keeps the highlight within the new row count; with no rows it becomes -1.
            if (HighlightedItemIndex >= visibleItems.Count)
            {
                HighlightedItemIndex = visibleItems.Count - 1;
            }
        }

        /// <summary>
        /// Up and Down move the highlight, Left collapses and Right expands the highlighted
        /// category, Enter clicks the highlighted row.
        /// </summary>
        public void ProcessNavigationKeys(Keys keyData)
        {
            // The row that Left, Right and Enter act on, taken before Up or Down moves the
            // highlight.
            var highlighted = HighlightedItemIndex >= 0 && HighlightedItemIndex < visibleItems.Count ? visibleItems[HighlightedItemIndex] : null;
            switch (keyData)
            {
                case Keys.Down:
                    // Example: with 5 rows, index 4 stays 4; with no rows, Min(0, -1) keeps -1.
                    HighlightedItemIndex = Math.Min(HighlightedItemIndex + 1, visibleItems.Count - 1);
                    break;
                case Keys.Up:
                    // From -1 with rows present this lands on 0, so Up also starts the highlight
                    // at the top.
                    HighlightedItemIndex = Math.Max(HighlightedItemIndex - 1, visibleItems.Count > 0 ? 0 : -1);
                    break;
                case Keys.Left:
                case Keys.Right:
                    // Left acts only on an expanded category and Right only on a collapsed one, so
                    // pressing the same key again does not toggle back.
                    if (highlighted != null && highlighted.IsCategory && highlighted.IsCollapsed != (keyData == Keys.Left))
                    {
                        ToggleCategory(highlighted);
                    }
                    break;
                case Keys.Enter:
                    if (highlighted != null)
                    {
                        ClickItem(highlighted);
                    }
                    break;
            }
            // Repaints for every key, including keys this method ignores.
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            for (int i = 0; i < visibleItems.Count; i++)
            {
                var item = visibleItems[i];
                var bounds = RowBounds(i);
                if (!bounds.IntersectsWith(e.ClipRectangle))
                {
                    continue;
                }
                // Disabled wins over highlight; an empty HighlightedForeColor leaves the
                // highlighted row in ForeColor.
                Color color = !item.Enabled ? DisabledColor : i == HighlightedItemIndex && !HighlightedForeColor.IsEmpty ? HighlightedForeColor : ForeColor;
                int left = bounds.Left + item.Level * IndentWidth;
                if (item.IsCategory)
                {
                    int cx = left + 8;
                    int cy = bounds.Top + ItemHeight / 2;
                    Point[] arrow = item.IsCollapsed
                        ? new[] { new Point(cx - 2, cy - 4), new Point(cx - 2, cy + 4), new Point(cx + 3, cy) }
                        : new[] { new Point(cx - 4, cy - 2), new Point(cx + 4, cy - 2), new Point(cx, cy + 3) };
                    using (var brush = new SolidBrush(color))
                    {
                        e.Graphics.FillPolygon(brush, arrow);
                    }
                }
                var textBounds = new Rectangle(left + TextLeft, bounds.Top, Math.Max(0, bounds.Right - left - TextLeft), ItemHeight);
                // A Font is created and disposed for every painted row.
                using (var font = item.IsCategory ? new Font(Font, FontStyle.Bold) : new Font(Font, FontStyle.Regular))
                {
                    TextRenderer.DrawText(e.Graphics, item.Text, font, textBounds, color,
                        TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
                }
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
            // A press between or below rows stores null, which later blocks both the click and the
            // drag.
            pressedItem = ItemAt(e.Location);
            pressedLocation = e.Location;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // Hovering moves the same highlight the arrow keys use, so mouse and keyboard share
            // one index.
            int index = IndexAt(e.Location);
            if (index != HighlightedItemIndex)
            {
                HighlightedItemIndex = index;
                Invalidate();
            }
            var hoveredItem = index < 0 ? null : visibleItems[index];
            Cursor = hoveredItem != null && !hoveredItem.IsCategory && hoveredItem.Enabled ? ClickableItemCursor : Cursors.Default;
            // A drag starts once the pointer leaves a box of half the system drag size around the
            // press point on either axis; with a 4 by 4 drag size, a 3 pixel move is enough.
            if (e.Button == MouseButtons.Left && pressedItem != null && pressedItem.IsDraggable && pressedItem.Enabled
                && (Math.Abs(e.X - pressedLocation.X) > SystemInformation.DragSize.Width / 2 || Math.Abs(e.Y - pressedLocation.Y) > SystemInformation.DragSize.Height / 2))
            {
                var item = pressedItem;
                // Cleared before DoDragDrop, which returns only when the drop ends, so the release
                // that follows is not taken as a click.
                pressedItem = null;
                DoDragDrop(item.Data, DragDropEffects.Copy | DragDropEffects.Move);
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            var item = ItemAt(e.Location);
            // A click needs press and release on the same row; categories can be clicked too,
            // which toggles them.
            if (e.Button == MouseButtons.Left && item != null && item == pressedItem)
            {
                ClickItem(item);
            }
            else if (e.Button == MouseButtons.Right && item != null && !item.IsCategory && item.Enabled)
            {
                ItemRightClicked?.Invoke(this, new ItemClickedEventArgs(item));
            }
            pressedItem = null;
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            var item = ItemAt(e.Location);
            if (e.Button == MouseButtons.Left && item != null && !item.IsCategory && item.Enabled)
            {
                ItemDoubleClicked?.Invoke(this, new ItemClickedEventArgs(item));
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            // Leaving the control drops the highlight, including one set by the keys.
            HighlightedItemIndex = -1;
            Invalidate();
        }

        private void ClickItem(VerticalCategoryListItem item)
        {
            if (item.IsCategory)
            {
                ToggleCategory(item);
            }
            else if (item.Enabled)
            {
                ItemClicked?.Invoke(this, new ItemClickedEventArgs(item));
            }
        }

        private void ToggleCategory(VerticalCategoryListItem category)
        {
            // The rows are rebuilt after the flip, because collapsing hides descendants and
            // expanding shows them again.
            category.IsCollapsed = !category.IsCollapsed;
            UpdateLayout();
            OnContentHeightChanged(EventArgs.Empty);
            Invalidate();
        }

        private Rectangle RowBounds(int index)
        {
            // Row tops include ScrollOffset, so with a negative offset the first rows lie above
            // the client area and fail clipping and hit tests.
            return new Rectangle(ClientRectangle.Left, ClientRectangle.Top + ScrollOffset + index * (ItemHeight + SeparatorHeight), ClientRectangle.Width, ItemHeight);
        }

        private int IndexAt(Point location)
        {
            for (int i = 0; i < visibleItems.Count; i++)
            {
                // The one-pixel separator between rows belongs to no row, so a point on it gives
                // -1.
                if (RowBounds(i).Contains(location))
                {
                    return i;
                }
            }
            return -1;
        }

        private VerticalCategoryListItem ItemAt(Point location)
        {
            int index = IndexAt(location);
            return index < 0 ? null : visibleItems[index];
        }

        private static bool IsUnder(VerticalCategoryListItem item, VerticalCategoryListItem category)
        {
            // Checks every ancestor, not only the direct parent.
            for (var parent = item.Parent; parent != null; parent = parent.Parent)
            {
                if (parent == category)
                {
                    return true;
                }
            }
            return false;
        }

        private static bool IsInsideCollapsed(VerticalCategoryListItem item)
        {
            // Only ancestors count; an item's own IsCollapsed does not hide it.
            for (var parent = item.Parent; parent != null; parent = parent.Parent)
            {
                if (parent.IsCollapsed)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
