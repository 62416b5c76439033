/*
 * Holds a float value clamped to the span of its sorted tick values and maps it to and from a
 * horizontal pixel track inset by 6 pixels on each side. Mouse presses and drags go through
 * SetValueFromPixel, which converts the pixel, snaps it to the nearest tick or step and then
 * assigns Value; the wheel adds one step per event. All paths end in the Value setter, which
 * clamps and raises ValueChanged only on a real change.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using UiLibrary.Styles;

namespace UiLibrary.Controls
{
    /// <summary>
    /// Horizontal slider over the range of its tick values, with optional tick labels. Dragging
    /// moves the value (snapping to ticks when asked); the mouse wheel changes it by the step.
    /// </summary>
    [System.ComponentModel.ToolboxItem(false)]
    public class Slider : Control
    {
        private const int Padding = 6;

        private readonly float[] ticks;
        private readonly float step;
        private readonly bool snapToTicks;
        private readonly int thumbHeight;
        private float value;

        public Slider(int thumbHeight, float[] ticks, float step, bool snapToTicks)
        {
            if (ticks == null || ticks.Length < 2)
            {
                throw new ArgumentException("A slider needs at least two tick values.", nameof(ticks));
            }
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
            this.thumbHeight = thumbHeight;
            // A sorted copy: Minimum and Maximum are its first and last entries, and the caller's
            // array is left untouched.
            this.ticks = ticks.OrderBy(t => t).ToArray();
            this.step = step;
            this.snapToTicks = snapToTicks;
            value = this.ticks[0];
            ForeColor = StyleManager.CurrentStyle.TextForeColor;
            // Leaves 16 pixels under the thumb for the tick marks and labels.
            Height = thumbHeight + 16;
        }

        public event EventHandler ValueChanged;

        public bool HasLabel { get; set; } = true;

        public float Minimum => ticks[0];

        public float Maximum => ticks[ticks.Length - 1];

        /// <summary>
        /// Kept inside the tick range; a change raises ValueChanged.
        /// </summary>
        public float Value
        {
            get { return value; }
            set
            {
                float newValue = Math.Max(Minimum, Math.Min(Maximum, value));
                if (newValue != this.value)
                {
                    this.value = newValue;
                    Invalidate();
                    ValueChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Lets a host pass on a wheel turn it received: each notch changes the value by the step.
        /// </summary>
        public void OnMouseWheel(Point location, int delta)
        {
            // Math.Sign makes any delta count as one notch, so a delta of 120 or 240 moves by one
            // step: value 1 with step 0.5 becomes 1.5, and the setter then clamps it.
            Value += Math.Sign(delta) * step;
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            OnMouseWheel(e.Location, e.Delta);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button == MouseButtons.Left)
            {
                // Capture marks a drag in progress; OnMouseMove follows the mouse only while it is
                // held.
                Capture = true;
                SetValueFromPixel(e.X);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (e.Button == MouseButtons.Left && Capture)
            {
                SetValueFromPixel(e.X);
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            Capture = false;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int trackY = thumbHeight / 2 + 1;
            using (var pen = new Pen(ForeColor))
            using (var brush = new SolidBrush(ForeColor))
            {
                e.Graphics.DrawLine(pen, Padding, trackY, ClientSize.Width - Padding, trackY);
                foreach (float tick in ticks)
                {
                    int x = ValueToPixel(tick);
                    e.Graphics.DrawLine(pen, x, trackY + 2, x, trackY + 5);
                    if (HasLabel)
                    {
                        string text = tick.ToString(CultureInfo.InvariantCulture);
                        var size = TextRenderer.MeasureText(text, Font);
                        // Each label is centred under its tick; InvariantCulture keeps a dot as
                        // the decimal mark.
                        TextRenderer.DrawText(e.Graphics, text, Font, new Point(x - size.Width / 2, trackY + 6), ForeColor);
                    }
                }
                int thumbX = ValueToPixel(value);
                e.Graphics.FillRectangle(brush, thumbX - 3, 1, 6, thumbHeight);
            }
        }

        private int ValueToPixel(float v)
        {
            // Linear map from the tick range onto the inset track: width 212, ticks 0 to 10 and
            // value 5 give 6 + 200 * 5 / 10 = 106.
            return Padding + (int)Math.Round((ClientSize.Width - 2 * Padding) * (v - Minimum) / (Maximum - Minimum));
        }

        private void SetValueFromPixel(int x)
        {
            // At least 1 pixel, so a very narrow control does not divide by zero.
            int width = Math.Max(1, ClientSize.Width - 2 * Padding);
            float v = Minimum + (Maximum - Minimum) * (x - Padding) / width;
            if (snapToTicks)
            {
                // OrderBy is stable and the ticks are sorted, so a point exactly between two ticks
                // picks the lower one.
                v = ticks.OrderBy(t => Math.Abs(t - v)).First();
            }
            else if (step > 0)
            {
                // Rounds to the nearest whole number of steps from Minimum: step 0.5 and v 2.3
                // give round(4.6) = 5, so 2.5.
                v = Minimum + (float)Math.Round((v - Minimum) / step) * step;
            }
            // Pixels beyond either end of the track give values outside the range, which the
            // setter clamps.
            Value = v;
        }
    }
}
