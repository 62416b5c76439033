// Stand-in for the Cyotek ColorPicker library: a hue/saturation wheel (angle is the hue, the
// distance from the centre the saturation). Written from the editor's callers.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Cyotek.Windows.Forms
{
    public class ColorWheel : Control
    {
        HslColor _hsl = new HslColor(0, 0, HslColor.Scale / 2);
        Bitmap _wheel;

        public ColorWheel()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint | ControlStyles.Selectable, true);
        }

        public event EventHandler ColorChanged;

        public virtual HslColor HslColor
        {
            get => _hsl;
            // Assigning raises ColorChanged every time, even when the new colour equals the
            // current one; Cyotek's ColorWheel raises ColorChanged only when the value actually
            // differs.
            set
            {
                _hsl = value;
                Invalidate();
                OnColorChanged(EventArgs.Empty);
            }
        }

        public virtual Color Color
        {
            get => _hsl.ToRgbColor();
            set => HslColor = new HslColor(value);
        }

        protected virtual void OnColorChanged(EventArgs e) => ColorChanged?.Invoke(this, e);

        int Radius => Math.Max(1, Math.Min(Width, Height) / 2 - 4);
        Point Center => new Point(Width / 2, Height / 2);

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            _wheel?.Dispose();
            _wheel = null;
        }

        Bitmap BuildWheel()
        {
            int r = Radius;
            Bitmap bmp = new Bitmap(2 * r + 1, 2 * r + 1);
            for (int y = -r; y <= r; y++)
            {
                for (int x = -r; x <= r; x++)
                {
                    double d = Math.Sqrt(x * x + y * y);
                    if (d > r)
                        continue;
                    double hue = (Math.Atan2(-y, x) * 180 / Math.PI + 360) % 360;
                    bmp.SetPixel(x + r, y + r, new HslColor(hue, d / r * HslColor.Scale, HslColor.Scale / 2).ToRgbColor());
                }
            }
            return bmp;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.Clear(BackColor);
            if (_wheel == null)
                _wheel = BuildWheel();
            Point c = Center;
            int r = Radius;
            e.Graphics.DrawImage(_wheel, c.X - r, c.Y - r);
            double a = _hsl.H * Math.PI / 180;
            double d = _hsl.S / HslColor.Scale * r;
            int px = c.X + (int)(Math.Cos(a) * d), py = c.Y - (int)(Math.Sin(a) * d);
            e.Graphics.DrawEllipse(Pens.Black, px - 4, py - 4, 8, 8);
            e.Graphics.DrawEllipse(Pens.White, px - 3, py - 3, 6, 6);
        }

        void SetFromPoint(Point p)
        {
            Point c = Center;
            int dx = p.X - c.X, dy = c.Y - p.Y;
            double d = Math.Min(Radius, Math.Sqrt(dx * dx + dy * dy));
            double hue = (Math.Atan2(dy, dx) * 180 / Math.PI + 360) % 360;
            HslColor = new HslColor(_hsl.A, hue, d / Radius * HslColor.Scale, _hsl.L);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
            if (e.Button == MouseButtons.Left)
                SetFromPoint(e.Location);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (e.Button == MouseButtons.Left)
                SetFromPoint(e.Location);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _wheel?.Dispose();
            base.Dispose(disposing);
        }
    }
}
