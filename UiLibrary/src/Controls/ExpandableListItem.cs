/*
 * Models and draws one row of a list and turns a click point into the matching event. The Buttons
 * property is the single layout source: it walks leftwards from the right edge, adding a 16-pixel
 * box for each shown toggle and extra button, and pairs each box with its click action. Paint,
 * TextBounds and Click each rebuild that list, so painting, text clipping and hit testing agree
 * with the current flags and Bounds. Nothing is cached, so a change to a flag or to Bounds takes
 * effect on the next paint or click.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using UiLibrary.Styles;

namespace UiLibrary.Controls
{
    /// <summary>
    /// One row of an ExpandableList: an optional left arrow (collapse state), the text indented by
    /// level, and from the right end an optional right arrow, extra buttons and the mute, lock,
    /// expose and input toggles. The owning list lays the rows out by setting Bounds.
    /// </summary>
    public class ExpandableListItem
    {
        public enum ArrowDirection
        {
            Right,
            Down
        }

        public enum BorderStyle
        {
            None,
            NoBorder,
            Top,
            Right,
            TopBottom,
            StrongBorder
        }

        private const int ArrowSize = 16;
        private const int ButtonSize = 16;
        private const int IndentWidth = 16;

        private static readonly Font ItemFont = new Font("Segoe UI", 9f);

        /// <summary>
        /// The model object the row stands for.
        /// </summary>
        public object data;

        public ExpandableListItem(object data)
        {
            this.data = data;
        }

        public event EventHandler ItemClicked;
        public event EventHandler ItemDoubleClicked;
        public event EventHandler LeftArrowClicked;
        public event EventHandler RightArrowClicked;
        public event EventHandler MuteButtonClicked;
        public event EventHandler ExposeButtonClicked;
        public event EventHandler InputButtonClicked;

        public string Text { get; set; } = string.Empty;
        public BorderStyle Border { get; set; }
        public int LevelIndent { get; set; }
        public int VerticalOffset { get; set; }
        public bool IsSelected { get; set; }
        public bool IsHighlighted { get; set; }
        public bool HasLeftArrow { get; set; }
        public ArrowDirection LeftArrow { get; set; }
        public bool HasRightArrow { get; set; }
        public ArrowDirection RightArrow { get; set; }
        public bool IsLockable { get; set; }
        public bool IsLocked { get; set; }
        public bool IsMuteable { get; set; }
        public bool IsMuted { get; set; }
        public bool IsExposable { get; set; }
        public bool IsExposed { get; set; }
        public bool AcceptsInput { get; set; }
        public bool IsInputSet { get; set; }
        public List<ExtraButton> ExtraButtons { get; } = new List<ExtraButton>();
        public Rectangle Bounds { get; set; }

        /// <summary>
        /// Left edge of the text: 4 pixels of margin, 16 per level, then room for the left arrow
        /// even when it is hidden, so text at one level lines up. With Bounds.Left 0 and
        /// LevelIndent 2 this is 4 + 32 + 16 = 52.
        /// </summary>
        private int TextLeft => Bounds.Left + 4 + LevelIndent * IndentWidth + ArrowSize;

        /// <summary>
        /// The arrow takes the 16 pixels just before the text; in the example above it spans x 36
        /// to 52.
        /// </summary>
        private Rectangle LeftArrowBounds => new Rectangle(TextLeft - ArrowSize, ButtonTop, ArrowSize, ArrowSize);

        /// <summary>
        /// Centres a 16-pixel box vertically; a row shorter than 16 pixels gives a negative half
        /// gap, which Math.Max turns into 0 so the box starts at the top. A 24-pixel row gives Top
        /// + 4.
        /// </summary>
        private int ButtonTop => Bounds.Top + Math.Max(0, (Bounds.Height - ButtonSize) / 2);

        /// <summary>
        /// Buttons from the right end, in the order they are drawn.
        /// </summary>
        private List<KeyValuePair<Rectangle, Action>> Buttons
        {
            get
            {
                var buttons = new List<KeyValuePair<Rectangle, Action>>();
                // Each shown box moves the cursor left by its width plus a 2-pixel gap. With
                // Bounds.Right 200 the first box starts at 180 and the second at 162.
                int right = Bounds.Right - 2;
                void Add(bool shown, Action click)
                {
                    if (shown)
                    {
                        right -= ButtonSize + 2;
                        buttons.Add(new KeyValuePair<Rectangle, Action>(new Rectangle(right, ButtonTop + VerticalOffset, ButtonSize, ButtonSize), click));
                    }
                }
                // The order of these calls fixes the layout and must match the order in which
                // Paint consumes the list; reordering one without the other paints icons over the
                // wrong click targets.
                Add(HasRightArrow, () => RightArrowClicked?.Invoke(this, EventArgs.Empty));
                Add(IsMuteable, () => MuteButtonClicked?.Invoke(this, EventArgs.Empty));
                // The lock box gets an action that does nothing, so a click on it is taken by the
                // box and does not fall through to ItemClicked.
                Add(IsLockable, () => { });
                Add(IsExposable, () => ExposeButtonClicked?.Invoke(this, EventArgs.Empty));
                Add(AcceptsInput, () => InputButtonClicked?.Invoke(this, EventArgs.Empty));
                foreach (var extraButton in ExtraButtons)
                {
                    Add(true, () => extraButton.OnButtonClicked(this));
                    // Every read of Buttons writes the newly computed rectangle back into the
                    // extra button's Bounds, so they follow the latest row layout.
                    extraButton.Bounds = buttons.Last().Key;
                }
                return buttons;
            }
        }

        /// <summary>
        /// Where the text is drawn: after the indent and the left arrow, up to the buttons.
        /// </summary>
        public Rectangle TextBounds
        {
            get
            {
                var buttons = Buttons;
                // The text stops 2 pixels left of the leftmost box, or 2 pixels inside the right
                // edge when there are no boxes; Math.Max keeps the width from going negative in a
                // narrow row.
                int right = buttons.Count > 0 ? buttons.Last().Key.Left - 2 : Bounds.Right - 2;
                return new Rectangle(TextLeft, Bounds.Top, Math.Max(0, right - TextLeft), Bounds.Height);
            }
        }

        public virtual void Paint(Graphics graphics)
        {
            IStyle style = StyleManager.CurrentStyle;
            // Selection wins over highlight, which wins over the plain background.
            Color backColor = IsSelected ? style.SelectedModuleBackColor : IsHighlighted ? style.SelectedTrackHeaderBackColor : style.AttributeBackColor;
            using (var brush = new SolidBrush(backColor))
            {
                graphics.FillRectangle(brush, Bounds);
            }
            PaintBorder(graphics, style);

            if (HasLeftArrow)
            {
                PaintArrow(graphics, LeftArrowBounds, LeftArrow, style.TextForeColor);
            }

            // A muted row keeps the disabled text colour even when it is selected.
            Color textColor = IsMuted ? style.DisabledAttributeTextColor : IsSelected ? style.SelectedTextForeColor : style.AttributeTextColor;
            // EndEllipsis shortens text that does not fit in TextBounds, and NoPrefix draws an
            // ampersand as itself instead of as an underline marker.
            TextRenderer.DrawText(graphics, Text, ItemFont, TextBounds, textColor,
                TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);

            var buttons = Buttons;
            // index walks through the boxes in the same order Buttons added them; PaintToggle
            // advances it only for shown toggles, just as Add skipped hidden ones.
            int index = 0;
            if (HasRightArrow)
            {
                PaintArrow(graphics, buttons[index++].Key, RightArrow, style.TextForeColor);
            }
            PaintToggle(graphics, IsMuteable, IsMuted, buttons, ref index, style);
            PaintToggle(graphics, IsLockable, IsLocked, buttons, ref index, style);
            PaintToggle(graphics, IsExposable, IsExposed, buttons, ref index, style);
            PaintToggle(graphics, AcceptsInput, IsInputSet, buttons, ref index, style);
            foreach (var extraButton in ExtraButtons)
            {
                if (extraButton.Image != null)
                {
                    graphics.DrawImage(extraButton.Image, buttons[index].Key);
                }
                // The index advances even without an image, because the box was still reserved for
                // this extra button.
                index++;
            }
        }

        /// <summary>
        /// Runs the action of the part under the point: a button, the left arrow, else the row.
        /// </summary>
        internal void Click(Point location)
        {
            // When no box contains the point, FirstOrDefault returns a default pair whose Value is
            // null, which sends the click on to the arrow and row checks. Boxes are tested before
            // the arrow, so they take priority where they overlap.
            var button = Buttons.FirstOrDefault(b => b.Key.Contains(location));
            if (button.Value != null)
            {
                button.Value();
            }
            else if (HasLeftArrow && LeftArrowBounds.Contains(location))
            {
                LeftArrowClicked?.Invoke(this, EventArgs.Empty);
            }
            else
            {
                ItemClicked?.Invoke(this, EventArgs.Empty);
            }
        }

        internal void DoubleClick()
        {
            ItemDoubleClicked?.Invoke(this, EventArgs.Empty);
        }

        private void PaintBorder(Graphics graphics, IStyle style)
        {
            // StrongBorder uses the base border colour and every other style uses the separator
            // colour. None and NoBorder match no case below, so they draw nothing.
            using (var pen = new Pen(Border == BorderStyle.StrongBorder ? style.BaseBorderColor : style.ModuleSeparatorColor))
            {
                switch (Border)
                {
                    case BorderStyle.Top:
                        graphics.DrawLine(pen, Bounds.Left, Bounds.Top, Bounds.Right, Bounds.Top);
                        break;
                    case BorderStyle.TopBottom:
                        graphics.DrawLine(pen, Bounds.Left, Bounds.Top, Bounds.Right, Bounds.Top);
                        // Bottom - 1 is the last pixel row inside Bounds; Bottom itself belongs to
                        // the next row.
                        graphics.DrawLine(pen, Bounds.Left, Bounds.Bottom - 1, Bounds.Right, Bounds.Bottom - 1);
                        break;
                    case BorderStyle.Right:
                        graphics.DrawLine(pen, Bounds.Right - 1, Bounds.Top, Bounds.Right - 1, Bounds.Bottom);
                        break;
                    case BorderStyle.StrongBorder:
                        // Width - 1 and Height - 1 because DrawRectangle covers one pixel more
                        // than the size it is given.
                        graphics.DrawRectangle(pen, Bounds.Left, Bounds.Top, Bounds.Width - 1, Bounds.Height - 1);
                        break;
                }
            }
        }

        private static void PaintArrow(Graphics graphics, Rectangle bounds, ArrowDirection direction, Color color)
        {
            int cx = bounds.Left + bounds.Width / 2;
            int cy = bounds.Top + bounds.Height / 2;
            // A Down arrow is a triangle 8 pixels wide pointing down from the centre; any other
            // direction gives one 8 pixels tall pointing right.
            Point[] points = direction == ArrowDirection.Down
                ? new[] { new Point(cx - 4, cy - 2), new Point(cx + 4, cy - 2), new Point(cx, cy + 3) }
                : new[] { new Point(cx - 2, cy - 4), new Point(cx - 2, cy + 4), new Point(cx + 3, cy) };
            using (var brush = new SolidBrush(color))
            {
                graphics.FillPolygon(brush, points);
            }
        }

        private static void PaintToggle(Graphics graphics, bool shown, bool on, List<KeyValuePair<Rectangle, Action>> buttons, ref int index, IStyle style)
        {
            if (!shown)
            {
                return;
            }
            Rectangle bounds = buttons[index++].Key;
            // Shrinking by 3 on each side turns a 16-pixel box into a 10-pixel outline; an on
            // toggle then fills a 6-pixel square inside it.
            bounds.Inflate(-3, -3);
            using (var pen = new Pen(style.TextForeColor))
            {
                graphics.DrawRectangle(pen, bounds);
            }
            if (on)
            {
                bounds.Inflate(-2, -2);
                using (var brush = new SolidBrush(style.TextForeColor))
                {
                    graphics.FillRectangle(brush, bounds);
                }
            }
        }
    }
}
