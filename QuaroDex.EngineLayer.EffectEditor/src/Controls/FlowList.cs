/*
 * Lays out a list of text items top to bottom in columns that wrap left to right, sized to the
 * control's height, and lets the user hover over, filter and drag them. PopulateItems and
 * SearchText changes go through ContentChanged. It either asks the host for a new height through
 * NewHeightRequested or lays out at the current height; OnSizeChanged and OnScrolling also trigger
 * a relayout. UpdateLayout splits the items into columns with GetColumns, sizes each column with
 * GetColumnWidth, places rows with LayoutColumn and stores the total width in ContentWidth.
 * Hovering selects the enabled item under the mouse, and a left press on it starts a copy drag of
 * its text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

namespace QuaroDex.EngineLayer.EffectEditor.Controls
{
    public sealed class FlowList : UserControl
    {
        /// <summary>
        /// Carries the height that ContentChanged asks the host to resize the control to.
        /// </summary>
        public class NewHeightRequestedEventArgs : EventArgs
        {
            public int RequestedHeight { get; set; }
        }

        public FlowList()
        {
            DoubleBuffered = true;
            AllowDrop = true;
        }

        /// <summary>
        /// Horizontal gap in pixels added after each column's width.
        /// </summary>
        private const int ColumnSpan = 2;
        /// <summary>
        /// Extra vertical space per row on top of the measured text height.
        /// </summary>
        private const int ItemsMargin = 8;

        private readonly List<FlowListItem> items = new List<FlowListItem>();

        public event EventHandler LayoutUpdated;
        public event EventHandler<NewHeightRequestedEventArgs> NewHeightRequested;

        private FlowListItem selectedItem;

        /// <summary>
        /// Horizontal shift that LayoutColumn applies to every item's X; OnScrolling sets it from
        /// the scroll ratio.
        /// </summary>
        private int scrollingOffsetX;
        private int contentWidth;
        /// <summary>
        /// Height of one line of text in the Font. It is measured only in PopulateItems, so before
        /// that call it is 0 and each row is only ItemsMargin tall.
        /// </summary>
        private int itemHeight;

        private string searchText = string.Empty;

        public int MinAvailableHeight { get; set; }
        public int MaxAvailableHeight { get; set; }

        public string SearchText
        {
            get { return searchText; }
            set
            {
                // Null is rejected; string.Empty turns filtering off (see UpdateFoundItems).
                if (value == null)
                {
                    throw new ArgumentNullException("value", "Search text couldn't be equal null. If you want disable searching pass string.Empty here");
                }

                // Assigning the same text again skips the refilter and the relayout.
                if (value != searchText)
                {
                    searchText = value;
                    UpdateFoundItems();
                    ContentChanged();
                }
            }
        }

        public int ContentWidth
        {
            get { return contentWidth; }
            // Holds the laid-out width of all columns plus one pixel, and is written only by
            // UpdateLayout.
            private set
            {
                if (value < 0)
                {
                    throw new ArgumentException("contentWidth can't be negative", "value");
                }

                contentWidth = value;
            }
        }

        public bool IsEnabled 
        {
            set
            {
                // This is a setter only. It pushes the flag to the current items, so items passed
                // to a later PopulateItems call keep their own value.
                items.ForEach(item => item.IsEnabled = value);
            }
        }

        public void PopulateItems(IEnumerable<FlowListItem> flowListItems)
        {
            items.Clear();
            items.AddRange(flowListItems);

            // Row height comes from one measured line in the current Font.
            itemHeight = TextRenderer.MeasureText("A", Font).Height;

            ContentChanged();
        }

        public bool SizeFitsForContent(Size size)
        {
            // Uses the same column split as UpdateLayout, with the item count appended as an end
            // marker so that each adjacent pair is a [from; to) range. It sums the column widths
            // plus ColumnSpan per column and compares the total with size.Width; ContentChanged
            // uses this to test whether all columns would fit within the current Width at
            // MaxAvailableHeight.
            var columns = GetColumns(size.Height);
            columns.Add(items.Count);

            var contentWidth = 0;
            for (var i = 1; i < columns.Count; ++i)
            {
                try
                {
                    var columnWidth = GetColumnWidth(columns[i - 1], columns[i]);

                    contentWidth += columnWidth + FlowList.ColumnSpan;
                }
                catch (ArgumentOutOfRangeException)
                {
                }
            }

            return contentWidth <= size.Width;
        }

        public void OnScrolling(double ratio)
        {
            // Turns the scroll ratio into a leftward shift of the overflowing part. With
            // ContentWidth 300, Width 200 and ratio 0.5 the shift is -50; when the content is
            // narrower than the control it is 0.
            scrollingOffsetX = (int)(-ratio * Math.Max(ContentWidth - Width, 0));
            UpdateLayout();
            Invalidate();
        }

        private void UpdateLayout()
        {
            // Below this height even one row fails GetColumns' test (ItemsMargin - 1 plus one span
            // is itemHeight + 15), which would open an empty leading column. Layout is skipped
            // instead, and the old bounds are kept.
            if (Height < itemHeight + 2 * FlowList.ItemsMargin)
            {
                return;
            }

            try
            {
                var columns = GetColumns(Height);
                var columnXOffsets = new List<int>(columns.Count);
                var columnWidths = new List<int>(columns.Count);
                columns.Add(items.Count);

                // Column offsets accumulate width plus ColumnSpan. Widths 50 and 60 give offsets 0
                // and 52, xOffset ends at 114, and ContentWidth becomes 115.
                var xOffset = 0;
                for (var i = 1; i < columns.Count; ++i)
                {
                    var columnWidth = GetColumnWidth(columns[i - 1], columns[i]); ;

                    columnWidths.Add(columnWidth);
                    columnXOffsets.Add(xOffset);
                    xOffset += columnWidth + FlowList.ColumnSpan;
                }

                // All offsets and widths are computed first, then each column's rows are placed.
                for (var i = 1; i < columns.Count; ++i)
                {
                    LayoutColumn(columns[i - 1], columns[i], columnXOffsets[i - 1], columnWidths[i - 1]);
                }

                ContentWidth = xOffset + 1;
                // Raised after every completed layout, including scrolls, so listeners see the new
                // ContentWidth.
                NotifyLayoutUpdated();
            }
            catch (ArgumentOutOfRangeException)
            {
            }
        }

        // Get indices of items which should be first at column
        private List<int> GetColumns(int height)
        {
            // Walks the visible items and starts a new column at the first item whose row would
            // pass the height; the returned list always begins with 0. With itemHeight 13 and
            // height 60 the span is 21, so rows start at Y 7 and 28, the third row would end at
            // 70, and the third visible item opens column two. Hidden items are skipped without
            // moving Y.
            var currentY = FlowList.ItemsMargin - 1;
            var itemSpan = itemHeight + FlowList.ItemsMargin;

            var columns = new List<int>();

            for (int i = 0; i < items.Count; ++i)
            {
                if (!items[i].Visible)
                {
                    continue;
                }

                if (currentY + itemSpan > height)
                {
                    currentY = FlowList.ItemsMargin - 1;
                    columns.Add(i);
                }

                currentY += itemSpan;
            }

            columns.Insert(0, 0);
            return columns;
        }

        private int GetColumnWidth(int from, int to) // [from; to)
        {
            // Width of the widest visible item in the range, as DetermineMaxWidth reports it for
            // the current Font; 0 if the range has no visible item.
            var maxWidth = 0;
            for (var i = from; i < to; ++i)
            {
                if (!items[i].Visible)
                {
                    continue;
                }

                var itemWidth = items[i].DetermineMaxWidth(Font);
                if (itemWidth > maxWidth)
                {
                    maxWidth = itemWidth;
                }
            }

            return maxWidth;
        }

        private void LayoutColumn(int from, int to, int xOffset, int width) // [from; to)
        {
            var currentY = FlowList.ItemsMargin - 1;
            var itemSpan = itemHeight + FlowList.ItemsMargin;

            for (var i = from; i < to; ++i)
            {
                if (items[i].Visible)
                {
                    // Each row starts ItemsMargin / 2 above currentY and is one pixel shorter than
                    // the span, which leaves a one-pixel gap between rows. With itemHeight 13 the
                    // first row is at Y 3 with height 20, and the next is at Y 24.
                    items[i].Bounds = new Rectangle(scrollingOffsetX + xOffset, currentY - ItemsMargin / 2, width, itemSpan - 1);
                    currentY += itemSpan;
                }
            }
        }

        private void UpdateFoundItems()
        {
            // An empty filter marks every item as matching.
            if (string.IsNullOrEmpty(SearchText))
            {
                items.ForEach(item => item.IsSatisfiedSearchFilter = true);
                return;
            }

            // Case-insensitive substring match that lowercases both the item text and the filter.
            items.ForEach(item => item.IsSatisfiedSearchFilter = item.Text.ToLower().Contains(SearchText.ToLower()));
        }

        private FlowListItem HitTest(Point point)
        {
            // Returns the first visible item whose bounds contain the point, or null if there is
            // none.
            return items.FirstOrDefault(item => item.Visible && item.Bounds.Contains(point));
        }

        private void SelectItem(FlowListItem item)
        {
            // Hovering the already selected item changes nothing; otherwise the old selection is
            // cleared first.
            if (selectedItem == item)
            {
                return;
            }

            if (selectedItem != null)
            {
                selectedItem.IsSelected = false;
                selectedItem = null;
            }

            // Disabled items are never selected, so hovering one leaves nothing selected and
            // OnMouseDown does not start a drag.
            if (!item.IsEnabled)
            {
                return;
            }

            selectedItem = item;
            item.IsSelected = true;
        }

        private void DeselectItem()
        {
            if (selectedItem != null)
            {
                selectedItem.IsSelected = false;
                selectedItem = null;
            }
        }

        private void ContentChanged()
        {
            // Tests whether all columns fit the current width at the tallest allowed height. If
            // they fit and the control is shorter, it asks to grow to MaxAvailableHeight; if they
            // don't fit and the control is taller than MinAvailableHeight, it asks to shrink. When
            // a request is sent, no layout happens here; OnSizeChanged lays out if the handler
            // changes the size.
            if (SizeFitsForContent(new Size(Width, MaxAvailableHeight)))
            {
                if (MaxAvailableHeight > Height)
                {
                    NotifyRequestNewHeight(MaxAvailableHeight);
                }
                else
                {
                    UpdateLayout();
                    Invalidate();
                }
            }
            else
            {
                if (MinAvailableHeight < Height)
                {
                    NotifyRequestNewHeight(MinAvailableHeight);
                }
                else
                {
                    UpdateLayout();
                    Invalidate();
                }
            }
        }

        private void NotifyLayoutUpdated()
        {
            if (LayoutUpdated != null)
            {
                LayoutUpdated(this, EventArgs.Empty);
            }
        }

        private void NotifyRequestNewHeight(int requestedHeight)
        {
            if (NewHeightRequested != null)
            {
                NewHeightRequested(this, new NewHeightRequestedEventArgs { RequestedHeight = requestedHeight });
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Same guard as UpdateLayout, so items are not drawn with bounds that were not laid
            // out for this height.
            if (Height < itemHeight + 2 * FlowList.ItemsMargin)
            {
                return;
            }

            items.ForEach(item => item.Paint(e.Graphics, Font));
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            // A drag starts only from the hovered, enabled item and carries its text, prefixed
            // with "Component:", as a copy operation.
            if (selectedItem != null && e.Button == MouseButtons.Left)
            {
                DoDragDrop("Component:" + selectedItem.Text, DragDropEffects.Copy);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Selection follows the pointer: an enabled item under it is selected and shows a hand
            // cursor.
            var item = HitTest(e.Location);

            if (item != null)
            {
                Cursor = item.IsEnabled ? Cursors.Hand : Cursors.Default;
                SelectItem(item);
            }
            else
            {
                Cursor = Cursors.Default;
                DeselectItem();
            }

            Invalidate();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            // Leaving the control drops the hover selection.
            Cursor = Cursors.Default;
            DeselectItem();
            Invalidate();

            base.OnMouseLeave(e);
        }

        /* DragOver and DragDrop are not sent to child controls. */
        protected override void OnDragOver(DragEventArgs drgevent)
        {
            // Refuses every drop onto this control, including drags that start from it.
            drgevent.Effect = DragDropEffects.None;

            base.OnDragOver(drgevent);            
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            // Lays out for the new size; this is how a height granted through NewHeightRequested
            // takes effect.
            UpdateLayout();
            Invalidate();
        }
    }
}
