/*
 * Maps between seconds and pixels on a linear scale set by StartTime, Duration and the control
 * width, and draws a labelled ruler and the current-time line. TimeToPixels, PixelToTime and
 * TimeSpanInPixels share PixelsPerSecond, so a change to the start, the duration or the width
 * moves everything together. Mouse presses and drags set CurrentTime and the wheel zooms through
 * ScaleContent. Each property setter raises its own change event and repaints only when the value
 * actually changes.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using UiLibrary.Styles;

namespace UiLibrary.Controls
{
    /// <summary>
    /// Time ruler showing StartTime to EndTime across its width, with a current-time indicator
    /// that the user drags. The wheel zooms around the pointer.
    /// </summary>
    [System.ComponentModel.ToolboxItem(false)]
    public class Timeline : Control
    {
        /// <summary>
        /// Duration is never below this, so PixelsPerSecond never divides by zero.
        /// </summary>
        private const float MinimumDuration = 0.01f;

        private float startTime;
        private float duration = 1f;
        private float currentTime;

        public Timeline()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
            BackColor = StyleManager.CurrentStyle.TracksBackColor;
            ForeColor = StyleManager.CurrentStyle.TextForeColor;
        }

        public event EventHandler CurrentTimeChanged;
        public event EventHandler StartTimeChanged;
        public event EventHandler DurationChanged;

        /// <summary>
        /// Whether the user may move the current time with the mouse.
        /// </summary>
        public bool CanDragTimeIndicator { get; set; } = true;

        /// <summary>
        /// The latest time the content reaches; 0 means no limit was set.
        /// </summary>
        public float TimeLimit { get; set; }

        public float StartTime
        {
            get { return startTime; }
            set
            {
                if (startTime != value)
                {
                    startTime = value;
                    StartTimeChanged?.Invoke(this, EventArgs.Empty);
                    Invalidate();
                }
            }
        }

        public float Duration
        {
            get { return duration; }
            set
            {
                float newDuration = Math.Max(MinimumDuration, value);
                if (duration != newDuration)
                {
                    duration = newDuration;
                    DurationChanged?.Invoke(this, EventArgs.Empty);
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Setting it keeps the start and moves the end, so the duration changes.
        /// </summary>
        public float EndTime
        {
            get { return startTime + duration; }
            // The new duration is clamped like any other, so an end at or before the start leaves
            // a duration of 0.01.
            set { Duration = value - startTime; }
        }

        public float CurrentTime
        {
            get { return currentTime; }
            set
            {
                if (currentTime != value)
                {
                    currentTime = value;
                    CurrentTimeChanged?.Invoke(this, EventArgs.Empty);
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// The width counts as at least 1 pixel, so a collapsed control still has a positive scale.
        /// An 800-pixel control showing 10 seconds gives 80, so time 2.5 with start 0 lands at
        /// pixel 200.
        /// </summary>
        private float PixelsPerSecond => Math.Max(1, ClientSize.Width) / duration;

        public int TimeToPixels(float time)
        {
            return (int)Math.Round((time - startTime) * PixelsPerSecond);
        }

        public float PixelToTime(int pixel)
        {
            return startTime + pixel / PixelsPerSecond;
        }

        public int TimeSpanInPixels(float timeSpan)
        {
            return (int)Math.Round(timeSpan * PixelsPerSecond);
        }

        /// <summary>
        /// Zooms in (positive delta) or out around the time under the point.
        /// </summary>
        public void ScaleContent(Point point, int delta)
        {
            float pivot = PixelToTime(point.X);
            float factor = delta > 0 ? 0.9f : 1f / 0.9f;
            // Duration changes first so that PixelsPerSecond already holds the new scale when the
            // start moves; the start is then chosen so the pivot time stays under the pointer.
            // With width 800, start 0, duration 10 and the pointer at 400, the pivot is 5, the
            // duration becomes 9, and the start becomes 5 - 400 / 88.9 = 0.5.
            Duration = duration * factor;
            StartTime = pivot - point.X / PixelsPerSecond;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button == MouseButtons.Left && CanDragTimeIndicator)
            {
                Capture = true;
                // Times before zero are clamped to 0, even when the view starts earlier.
                CurrentTime = Math.Max(0, PixelToTime(e.X));
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // Follows the mouse only while the control holds capture, which OnMouseDown takes only
            // when dragging is allowed.
            if (e.Button == MouseButtons.Left && Capture)
            {
                CurrentTime = Math.Max(0, PixelToTime(e.X));
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            Capture = false;
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            ScaleContent(e.Location, e.Delta);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // A label about every 80 pixels, on a round step of 1, 2 or 5 times a power of ten.
            double rawStep = 80 / PixelsPerSecond;
            // At 80 pixels per second the raw step is 1 second; its ratio to the power of ten is
            // 1, below 2, so labels fall every 2 seconds. At 30 pixels per second the raw step is
            // about 2.67, which gives a step of 5.
            double power = Math.Pow(10, Math.Floor(Math.Log10(rawStep)));
            double labelStep = rawStep / power < 2 ? 2 * power : rawStep / power < 5 ? 5 * power : 10 * power;
            using (var pen = new Pen(ForeColor))
            {
                // Starts at the first multiple of the step at or after StartTime, so labels stay
                // on round times while the view scrolls.
                for (double t = Math.Ceiling(startTime / labelStep) * labelStep; t <= EndTime; t += labelStep)
                {
                    int x = TimeToPixels((float)t);
                    e.Graphics.DrawLine(pen, x, ClientSize.Height - 6, x, ClientSize.Height);
                    TextRenderer.DrawText(e.Graphics, t.ToString("0.###", CultureInfo.InvariantCulture), Font, new Point(x + 2, 2), ForeColor);
                }
            }
            using (var pen = new Pen(StyleManager.CurrentStyle.TimeIndicatorColor))
            {
                // The indicator is drawn after the labels so it lies on top of them.
                int x = TimeToPixels(currentTime);
                e.Graphics.DrawLine(pen, x, 0, x, ClientSize.Height);
            }
        }
    }
}
