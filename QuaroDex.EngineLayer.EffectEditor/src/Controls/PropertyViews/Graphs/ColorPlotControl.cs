/*
 * Defines a plot control whose keyframes carry a color as well as a numeric value, and a label
 * that draws each keyframe as a color swatch beside its value text. ColorPlotControl builds
 * ColorKeyFrame instances seeded with the shared CustomColorManager.DefaultColor. ColorPlotLabel
 * splits its area into a square swatch on the left and centered integer text on the right. A click
 * inside the swatch opens a color dialog whose choice becomes the new default and is applied
 * through ChangeKeyFrameColorCommand, while other clicks go to the base editor. Typed text is
 * parsed as an integer, clamped and committed with ChangeKeyFrameTimeAndValue.
 */
using System;
using QuaroDex.DataLayer.Module;
using QuaroDex.EngineLayer.EffectEditor.Commands;
using QuaroDex.DataLayer.Property.Data;
using System.Windows.Forms;
using System.Drawing;
using UiLibrary.Styles;
using UiLibrary.Commands;
using BelraLor;
using BelraLor.Helpers;

namespace QuaroDex.EngineLayer.EffectEditor.Controls.PropertyViews.Graphs
{
    public class ColorPlotControl : PlotControl
    {
        /// <summary>
        /// Zero decimals, matching the label, which rounds values to integers.
        /// </summary>
        const int valuePrecision = 0;

        public ColorPlotControl(ModuleAttribute moduleAttribute)
            : base(moduleAttribute)
        {
        }

        public override KeyFrame CreateKeyFrame(float time, float val, bool canChangeTime)
        {
            // Both bounds are inclusive, and a bad argument throws before any frame is built.
            if (time < 0 || time > 1)
                throw new ArgumentOutOfRangeException("time");

            if (val < MinValue || val > MaxValue)
                throw new ArgumentOutOfRangeException("val");

            KeyFrame frame = new ColorKeyFrame();
            // The frame is created as a ColorKeyFrame, so the cast on the next line always
            // succeeds.
            frame.Time = time;
            ((ColorKeyFrame)frame).ValueColor = CustomColorManager.DefaultColor;
            frame.Value = val;
            frame.CanChangeTime = canChangeTime;
            return frame;
        }

        public override int ValuePrecision
        {
            get { return valuePrecision; }
        }
    }

    class ColorPlotLabel : PlotLabel
    {
        protected override string EditorText
        {
            get
            {
                float x;
                // While the label is dragged, the shown value comes from its current view position
                // instead of the stored value. Math.Round uses banker's rounding, so 12.6 shows
                // "13" and 12.5 shows "12".
                float y = KeyFrame.Value;
                if (IsMoving) Parent.ViewToLogical(ViewLocation, out x, out y);
                return ((int)Math.Round(y)).ToString();
            }
        }

        public ColorPlotLabel(ChartElement parent, KeyFrame keyFrame)
            : base(parent, keyFrame)
        {
            // With a 60x20 size, the swatch is 20 pixels square, which is the smaller side, and
            // the text gets the remaining width.
            size = new Vector2(60, 20);
        }

        public override bool IsInTextLabel(Point p)
        {
            if (Contains(p))
            {
                // Returns true only for points inside the label but outside the swatch. For a
                // 60x20 label the swatch spans offsets 1 to 19, so a point at x offset 25 counts
                // as text.
                int cw = Math.Min(Size.Width, Size.Height);

                RectangleF boundsC = new RectangleF();
                boundsC.X = ViewLocation.X + 1;
                boundsC.Y = ViewLocation.Y + 1;
                boundsC.Width = cw - 2;
                boundsC.Height = cw - 2;

                if (!boundsC.Contains(p)) return true;
            }

            return false;
        }

        protected override void DrawContent(Graphics graphics)
        {
            DrawColorBox(graphics);
            DrawLabelText(graphics);
        }

        void DrawColorBox(Graphics graphics)
        {
            // The swatch is drawn as three nested layers. With the default size, cw - 2 = 18, so
            // the outer border covers pixels 1..19, the inner border covers 2..18 and the fill
            // covers 3..17.
            int cw = Math.Min(Size.Width, Size.Height);

            // Rectangle
            Rectangle rect = new Rectangle();
            rect.X = (int)Math.Round(ViewLocation.X + 1);
            rect.Y = (int)Math.Round(ViewLocation.Y + 1);
            rect.Width = cw - 2;
            rect.Height = cw - 2;
            if (!rect.IsEmpty)
            {
                // Draw border
                Pen borderPen = new Pen(Color.FromArgb(180, 193, 207), 1);
                graphics.DrawRectangle(borderPen, rect.Left, rect.Top, rect.Width, rect.Height);
                borderPen.Dispose();

                // Draw rect
                ColorKeyFrame ckf = KeyFrame as ColorKeyFrame;
                // Alpha is forced to 255 so the swatch is opaque, and a frame that is not a
                // ColorKeyFrame shows black.
                Color color = (ckf != null ? Color.FromArgb(255, ckf.ValueColor) : Color.Black);

                // Inner border
                rect.X += 1;
                rect.Y += 1;
                rect.Width -= 2;
                rect.Height -= 2;

                borderPen = new Pen(Color.FromArgb(128, color), 1);
                graphics.DrawRectangle(borderPen, rect.Left, rect.Top, rect.Width, rect.Height);
                borderPen.Dispose();

                // Fill
                rect.X += 1;
                rect.Y += 1;
                rect.Width -= 1;
                rect.Height -= 1;

                Brush fillBrush = new SolidBrush(color);
                graphics.FillRectangle(fillBrush, rect);
                fillBrush.Dispose();
            }
        }

        void DrawLabelText(Graphics graphics)
        {
            // Rectangle
            Rectangle rect = new Rectangle();
            // The text starts right of the 20-pixel swatch. For the default size its width is 60 -
            // 22 = 38.
            rect.X = (int)Math.Round(ViewLocation.X + 20);
            rect.Y = (int)Math.Round(ViewLocation.Y + 1);
            rect.Width = Size.Width - 22;
            rect.Height = Size.Height - 2;
            if (!rect.IsEmpty)
            {
                // Brush
                Brush textBrush = new SolidBrush(StyleManager.CurrentStyle.AttributeTextColor);
                
                // Font
                Font textFont = new Font("Segoe UI", 8, FontStyle.Italic);

                // StringFormat
                StringFormat format = new StringFormat();
                format.LineAlignment = StringAlignment.Center;
                format.Alignment = StringAlignment.Center;

                // Text
                float x;
                float y = KeyFrame.Value;
                if (IsMoving) Parent.ViewToLogical(location, out x, out y);
                graphics.DrawString(y.ToString("N0"), textFont, textBrush, rect, format);
                format.Dispose();
                textFont.Dispose();
                textBrush.Dispose();
            }
        }

        public override void OpenEditor(Point loc, EventHandler inPlaceEditorCloseEventHandler)
        {
            // The swatch hit area is cw by cw at the label's view location, so it matches the
            // drawn swatch.
            int cw = Math.Min(Size.Width, Size.Height);
            RectangleF bounds_c = new RectangleF(ViewLocation, new Size(cw, cw));
            if (bounds_c.Contains(loc))
            {
                ColorKeyFrame ckf = KeyFrame as ColorKeyFrame;
                if (ckf == null) throw new NullReferenceException("colorKeyFrame");

                ColorDialog dialog = new ColorDialog();
                dialog.AllowFullOpen = true;
                // Custom colors are shared across dialogs and written back after OK.
                dialog.CustomColors = CustomColorManager.CustomColors;
                dialog.Color = Color.FromArgb(255, ckf.ValueColor);
                if (dialog.ShowDialog(Parent.Parent) == DialogResult.OK)
                {
                    CustomColorManager.CustomColors = dialog.CustomColors;
                    // The default color and the command apply only when the owning control is a
                    // ColorPlotControl.
                    if (Parent.Parent is ColorPlotControl)
                    {
                        CustomColorManager.DefaultColor = dialog.Color;
                        // Only RGB is compared, so re-picking the frame's current color issues no
                        // command.
                        if (CustomColorManager.DefaultColor != Color.FromArgb(ckf.ValueColor.R, ckf.ValueColor.G, ckf.ValueColor.B))
                            ((AttributeList)Parent.Parent.Parent).EffectView.EffectDoc.Commands.Do(new ChangeKeyFrameColorCommand(ckf, dialog.Color));
                    }
                }
                dialog.Dispose();

                // The dialog is modal and has already closed, whether by OK or cancel, so the
                // close event is raised at once.
                InPlaceEditorClosed += inPlaceEditorCloseEventHandler;
                this.OnEditorClosed();
            }
            else
                base.OpenEditor(loc, inPlaceEditorCloseEventHandler);
        }

        public override void Update()
        {
            // Acts only while the inline editor is open and its text differs from what the label
            // currently shows.
            if (labelEditor != null)
            {
                if (KeyFrame == null) throw new NullReferenceException("editedLabel's KeyFrame is null");

                if (labelEditor.Text != EditorText)
                {
                    // The time is passed through unchanged, so only the value is edited here.
                    float t = KeyFrame.Time;
                    int v;
                    // Text that is not an integer is ignored.
                    if (int.TryParse(labelEditor.Text, out v))
                    {
                        // For example, with a range of 0 to 100, typing 300 commits 100.
                        v = MathHelper.Clamp(v, (int)Parent.Parent.DefaultMinValue, (int)Parent.Parent.DefaultMaxValue);
                        // Skips the command when the clamped value already equals the stored
                        // value.
                        if (!MathHelper.FloatEqual(v, KeyFrame.Value, 0.00001f))
                            ((AttributeList)Parent.Parent.Parent).EffectView.EffectDoc.Commands.Do(new ChangeKeyFrameTimeAndValue(Parent.Parent.SelectedChannel, KeyFrame, t, v));
                    }
                }
            }
        }
    }
}
