/*
 * Draws a flat scroll bar and maps between its Value and the thumb's pixel position in both
 * directions. ThumbLength and ThumbPosition turn the range into pixels for painting and hit
 * testing, while OnMouseMove turns a drag distance back into a value. Every user action goes
 * through ScrollTo, which clamps through the Value setter and then raises Scroll with the old and
 * new values; setting Value directly only repaints. A drag needs OnMouseDown to record its start
 * and take capture before OnMouseMove acts, and OnMouseUp ends it with an EndScroll event.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using UiLibrary.Styles;

namespace UiLibrary.Controls
{
    public enum ScrollBarOrientation
    {
        Horizontal,
        Vertical
    }

    /// <summary>
    /// Flat scroll bar in the current style's colors. The thumb covers the visible share of
    /// ContentSize (or LargeChange of the range when no content size is set); clicking the track
    /// pages, dragging the thumb scrolls, and a context menu offers the usual scroll commands.
    /// </summary>
    [System.ComponentModel.ToolboxItem(false)]
    public class ScrollBar : Control
    {
        private const int MinimumThumbLength = 10;

        private int minimum;
        private int maximum = 100;
        private int value;
        private bool draggingThumb;
        private int dragStartPosition;
        private int dragStartValue;

        public ScrollBar()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
            BackColor = StyleManager.CurrentStyle.SubWindowBackColor;
            ForeColor = StyleManager.CurrentStyle.SubWindowSplitterColor;
            BorderColor = StyleManager.CurrentStyle.BaseBorderColor;
            ContextMenuStrip = new ContextMenuStrip();
            // Menu commands pass unclamped targets; ScrollTo clamps them through Value.
            ContextMenuStrip.Items.Add("Top", null, (s, e) => ScrollTo(Minimum, ScrollEventType.First));
            ContextMenuStrip.Items.Add("Bottom", null, (s, e) => ScrollTo(Maximum, ScrollEventType.Last));
            ContextMenuStrip.Items.Add(new ToolStripSeparator());
            ContextMenuStrip.Items.Add("Page Up", null, (s, e) => ScrollTo(Value - LargeChange, ScrollEventType.LargeDecrement));
            ContextMenuStrip.Items.Add("Page Down", null, (s, e) => ScrollTo(Value + LargeChange, ScrollEventType.LargeIncrement));
            ContextMenuStrip.Items.Add(new ToolStripSeparator());
            ContextMenuStrip.Items.Add("Scroll Up", null, (s, e) => ScrollTo(Value - SmallChange, ScrollEventType.SmallDecrement));
            ContextMenuStrip.Items.Add("Scroll Down", null, (s, e) => ScrollTo(Value + SmallChange, ScrollEventType.SmallIncrement));
        }

        public event ScrollEventHandler Scroll;

        public ScrollBarOrientation Orientation { get; set; } = ScrollBarOrientation.Vertical;

        public Color BorderColor { get; set; }

        public int SmallChange { get; set; } = 1;

        public int LargeChange { get; set; } = 10;

        /// <summary>
        /// Size of the scrolled content in pixels; 0 sizes the thumb from LargeChange instead.
        /// </summary>
        public int ContentSize { get; set; }

        public int Minimum
        {
            get { return minimum; }
            set
            {
                minimum = value;
                // Raising Minimum above Maximum drags Maximum up with it, and re-assigning Value
                // re-clamps the current value into the new range and repaints.
                if (maximum < minimum) maximum = minimum;
                Value = this.value;
            }
        }

        public int Maximum
        {
            get { return maximum; }
            set
            {
                // Maximum can never drop below Minimum, so the range is never negative.
                maximum = Math.Max(value, minimum);
                Value = this.value;
            }
        }

        /// <summary>
        /// Kept between Minimum and Maximum; setting it does not raise Scroll.
        /// </summary>
        public int Value
        {
            get { return value; }
            set
            {
                this.value = Math.Max(minimum, Math.Min(maximum, value));
                Invalidate();
            }
        }

        private bool Vertical => Orientation == ScrollBarOrientation.Vertical;

        /// <summary>
        /// The 2 pixels left out leave room for the 1-pixel border at each end.
        /// </summary>
        private int TrackLength => Math.Max(0, (Vertical ? ClientSize.Height : ClientSize.Width) - 2);

        private int ThumbLength
        {
            get
            {
                // Share of the content that is visible. Without a ContentSize it is LargeChange
                // over the whole range plus one page: Minimum 0, Maximum 90 and LargeChange 10
                // give 10 / 100 = 0.1, so a 200-pixel track gets a 20-pixel thumb.
                double visibleShare = ContentSize > 0
                    ? (double)(Vertical ? ClientSize.Height : ClientSize.Width) / ContentSize
                    : (double)LargeChange / (maximum - minimum + LargeChange);
                // The thumb is at least 10 pixels long but never longer than the track.
                return Math.Min(TrackLength, Math.Max(MinimumThumbLength, (int)(TrackLength * Math.Min(1.0, visibleShare))));
            }
        }

        /// <summary>
        /// The thumb starts 1 pixel in and moves over the free track in proportion to the value;
        /// with the example above and value 45 it starts at 1 + 180 * 45 / 90 = 91. The long
        /// product avoids int overflow, and an empty range pins the thumb at the start instead of
        /// dividing by zero.
        /// </summary>
        private int ThumbPosition => maximum == minimum ? 1 : 1 + (int)((long)(TrackLength - ThumbLength) * (value - minimum) / (maximum - minimum));

        private Rectangle ThumbBounds => Vertical
            ? new Rectangle(2, ThumbPosition, Math.Max(0, ClientSize.Width - 4), ThumbLength)
            : new Rectangle(ThumbPosition, 2, ThumbLength, Math.Max(0, ClientSize.Height - 4));

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (var pen = new Pen(BorderColor))
            {
                e.Graphics.DrawRectangle(pen, 0, 0, ClientSize.Width - 1, ClientSize.Height - 1);
            }
            // A disabled bar shows only its border and background.
            if (Enabled)
            {
                using (var brush = new SolidBrush(ForeColor))
                {
                    e.Graphics.FillRectangle(brush, ThumbBounds);
                }
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (!Enabled || e.Button != MouseButtons.Left)
            {
                return;
            }
            int position = Vertical ? e.Y : e.X;
            if (ThumbBounds.Contains(e.Location))
            {
                draggingThumb = true;
                dragStartPosition = position;
                dragStartValue = value;
                // Capturing the mouse keeps move and up events arriving when the pointer leaves
                // the bar during a drag.
                Capture = true;
            }
            else if (position < ThumbPosition)
            {
                // A press on the track before the thumb pages back; a press anywhere after it
                // pages forward.
                ScrollTo(value - LargeChange, ScrollEventType.LargeDecrement);
            }
            else
            {
                ScrollTo(value + LargeChange, ScrollEventType.LargeIncrement);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (draggingThumb)
            {
                // When the thumb fills the track there is no free length to map, so dragging does
                // nothing instead of dividing by zero.
                int freeLength = TrackLength - ThumbLength;
                if (freeLength > 0)
                {
                    int delta = (Vertical ? e.Y : e.X) - dragStartPosition;
                    // The value moves by the drag distance scaled from free pixels to the range,
                    // counted from where the drag began so rounding errors do not add up: 20
                    // pixels over 180 free pixels with a range of 90 give +10.
                    ScrollTo(dragStartValue + (int)Math.Round((double)delta * (maximum - minimum) / freeLength), ScrollEventType.ThumbTrack);
                }
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (draggingThumb)
            {
                draggingThumb = false;
                Capture = false;
                // EndScroll reports the final value as both the old and the new value.
                Scroll?.Invoke(this, new ScrollEventArgs(ScrollEventType.EndScroll, value, value, Vertical ? ScrollOrientation.VerticalScroll : ScrollOrientation.HorizontalScroll));
            }
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            if (Enabled)
            {
                // A positive wheel delta, a turn away from the user, decreases the value.
                ScrollTo(value + (e.Delta > 0 ? -SmallChange : SmallChange), e.Delta > 0 ? ScrollEventType.SmallDecrement : ScrollEventType.SmallIncrement);
            }
        }

        private void ScrollTo(int newValue, ScrollEventType type)
        {
            int oldValue = value;
            Value = newValue;
            // Scroll is raised even when clamping left the value unchanged, for example Page Down
            // at Maximum.
            Scroll?.Invoke(this, new ScrollEventArgs(type, oldValue, value, Vertical ? ScrollOrientation.VerticalScroll : ScrollOrientation.HorizontalScroll));
        }
    }
}
