// Stand-in for the Cyotek ColorPicker library: horizontal colour sliders (a gradient bar with a
// marker; click or drag to set the value). Written from the editor's callers.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Cyotek.Windows.Forms
{
    public enum RgbaChannel
    {
        Red,
        Green,
        Blue,
        Alpha
    }

    /// <summary>
    /// This stub draws only a horizontal bar; the Cyotek ColorSlider also has an Orientation
    /// property that lays the bar out vertically.
    /// </summary>
    public class ColorSlider : Control
    {
        float _value;
        float _minimum;
        float _maximum = 100;

        public ColorSlider()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint | ControlStyles.Selectable, true);
        }

        public event EventHandler ValueChanged;

        public virtual float Minimum
        {
            get => _minimum;
            set { _minimum = value; Value = _value; Invalidate(); }
        }

        public virtual float Maximum
        {
            get => _maximum;
            set { _maximum = value; Value = _value; Invalidate(); }
        }

        public virtual float Value
        {
            get => _value;
            set
            {
                float v = Math.Min(_maximum, Math.Max(_minimum, value));
                if (v == _value)
                    return;
                _value = v;
                Invalidate();
                OnValueChanged(EventArgs.Empty);
            }
        }

        protected virtual void OnValueChanged(EventArgs e) => ValueChanged?.Invoke(this, e);

        /// <summary>Colours of the bar from left to right.</summary>
        protected virtual Color[] GetBarColors() => new[] { Color.Black, Color.White };

        protected Rectangle BarRectangle => new Rectangle(4, 2, Math.Max(1, Width - 8), Math.Max(1, Height - 6));

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.Clear(BackColor);
            Rectangle bar = BarRectangle;
            Color[] colors = GetBarColors();
            using (LinearGradientBrush brush = new LinearGradientBrush(bar, colors[0], colors[colors.Length - 1], LinearGradientMode.Horizontal))
            {
                if (colors.Length > 2)
                {
                    ColorBlend blend = new ColorBlend(colors.Length) { Colors = colors };
                    float[] positions = new float[colors.Length];
                    for (int i = 0; i < colors.Length; i++)
                        positions[i] = (float)i / (colors.Length - 1);
                    blend.Positions = positions;
                    brush.InterpolationColors = blend;
                }
                e.Graphics.FillRectangle(brush, bar);
            }
            e.Graphics.DrawRectangle(SystemPens.ControlDark, bar);
            float range = _maximum - _minimum;
            int x = bar.Left + (range <= 0 ? 0 : (int)((_value - _minimum) / range * bar.Width));
            Point[] marker = { new Point(x - 4, Height), new Point(x + 4, Height), new Point(x, Height - 6) };
            e.Graphics.FillPolygon(Focused ? SystemBrushes.Highlight : SystemBrushes.ControlText, marker);
        }

        void SetFromX(int x)
        {
            Rectangle bar = BarRectangle;
            float t = Math.Min(1f, Math.Max(0f, (x - bar.Left) / (float)bar.Width));
            Value = _minimum + t * (_maximum - _minimum);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
            if (e.Button == MouseButtons.Left)
                SetFromX(e.X);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (e.Button == MouseButtons.Left)
                SetFromX(e.X);
        }

        protected override bool IsInputKey(Keys keyData) => keyData == Keys.Left || keyData == Keys.Right || base.IsInputKey(keyData);

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            float step = (_maximum - _minimum) / 100f;
            if (e.KeyCode == Keys.Left)
                Value -= step;
            else if (e.KeyCode == Keys.Right)
                Value += step;
        }

        protected override void OnGotFocus(EventArgs e) { base.OnGotFocus(e); Invalidate(); }
        protected override void OnLostFocus(EventArgs e) { base.OnLostFocus(e); Invalidate(); }
    }

    /// <summary>One red, green, blue or alpha channel of Color, 0 to 255.</summary>
    public class RgbaColorSlider : ColorSlider
    {
        RgbaChannel _channel;
        Color _color = Color.Black;

        public RgbaColorSlider()
        {
            base.Maximum = 255;
        }

        public RgbaChannel Channel
        {
            get => _channel;
            set { _channel = value; Invalidate(); }
        }

        /// <summary>The colour whose other channels the bar shows.</summary>
        public Color Color
        {
            get => _color;
            set { _color = value; Invalidate(); }
        }

        protected override Color[] GetBarColors()
        {
            return new[] { WithChannel(0), WithChannel(255) };
        }

        Color WithChannel(int v)
        {
            switch (_channel)
            {
                case RgbaChannel.Red: return Color.FromArgb(255, v, _color.G, _color.B);
                case RgbaChannel.Green: return Color.FromArgb(255, _color.R, v, _color.B);
                case RgbaChannel.Blue: return Color.FromArgb(255, _color.R, _color.G, v);
                default: return Color.FromArgb(v, _color.R, _color.G, _color.B);
            }
        }
    }

    /// <summary>Hue from 0 to 359.</summary>
    public class HueColorSlider : ColorSlider
    {
        public HueColorSlider()
        {
            base.Maximum = 359;
        }

        protected override Color[] GetBarColors()
        {
            Color[] colors = new Color[7];
            for (int i = 0; i < colors.Length; i++)
                colors[i] = new HslColor(Math.Min(359, i * 60), HslColor.Scale, HslColor.Scale / 2).ToRgbColor();
            return colors;
        }
    }
}
