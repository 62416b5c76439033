/*
 * Keeps the edited colour in m_Color and a matching hue, saturation and value in m_HSV, and keeps
 * both in step with the sliders and number boxes. Setting a slider or box from code raises its
 * change event again, so every handler returns at once while m_ChangingColor is set. Each handler
 * sets the flag, updates the colour, writes all controls back and then calls ColorEdited, which
 * hands the colour to the atmosphere panel.
 */
using System;
using System.Windows.Forms;
using AlnoTix;
using BelraLor;

namespace DortaLor
{
    /// <summary>
    /// The colour's channels in RGB (0 to 2) or HSV (hue 0 to 360, saturation and value 0 to 1)
    /// on three sliders and their boxes; the wheel sets hue and saturation, its slider the value.
    /// Each slider spans its box's range.
    /// </summary>
    public partial class ColorEditorControl
    {
        /// <summary>
        /// The colour being edited: red, green and blue, and the intensity in W.
        /// </summary>
        public AlnoTix.Vector4 EditedColor
        {
            get { return m_Color; }
            set
            {
                m_Color = value;
                m_HSV = RGBToHSV(m_Color);
                // Blocks the handlers while the controls are set from the new colour; the finally
                // clears the flag even if setting a control throws.
                m_ChangingColor = true;
                try
                {
                    if (m_btnHSV.Checked)
                        SetHSVSliders();
                    else
                        SetRGBSliders();
                    valueLum.Value = Clamp(valueLum, m_Color.W);
                    // The slider shows W against half its maximum: a W of 1 sits at the middle and
                    // a W of 2 at the end.
                    luminanceSlider.Value = (float)(m_Color.W * (luminanceSlider.Maximum * .5));
                }
                finally
                {
                    m_ChangingColor = false;
                }
            }
        }

        private static decimal Clamp(NumericUpDown box, float value)
        {
            // NumericUpDown.Value throws outside Minimum to Maximum, so values are clamped first:
            // a box from 0 to 2 given 3.5 gets 2.
            return Math.Max(box.Minimum, Math.Min(box.Maximum, (decimal)value));
        }

        private static float FromSlider(Cyotek.Windows.Forms.ColorSlider slider, NumericUpDown box)
        {
            // Maps the slider position onto 0 to the box's maximum: a slider from 0 to 100 at 25,
            // with a box maximum of 360, gives 90. A slider with no span gives 0.
            return slider.Maximum > slider.Minimum ? (slider.Value - slider.Minimum) / (slider.Maximum - slider.Minimum) * (float)box.Maximum : 0.0f;
        }

        private static void ToSlider(Cyotek.Windows.Forms.ColorSlider slider, NumericUpDown box, float value)
        {
            float range = (float)box.Maximum;
            // This is the reverse of FromSlider: a value of 90 with a box maximum of 360 puts the
            // slider a quarter of the way along its span.
            slider.Value = slider.Minimum + (range > 0 ? value / range : 0) * (slider.Maximum - slider.Minimum);
            box.Value = Clamp(box, value);
        }

        /// <summary>
        /// Hue in degrees, saturation and value from 0 to 1, into the colour's red, green and
        /// blue; the intensity is kept.
        /// </summary>
        private static void HSVToRGB(float h, float s, float v, AlnoTix.Vector4 target)
        {
            // Wraps any hue into 0 to 360 before splitting it into six 60-degree sectors: -30
            // becomes 330, giving hue 5.5 and sector 5, and 360 lands in sector 0.
            float hue = ((h % 360.0f) + 360.0f) % 360.0f / 60.0f;
            int sector = (int)Math.Floor(hue);
            float f = hue - sector;
            // Example: hue 90 with s 1 and v 1 gives sector 1, f 0.5 and q 0.5, so red is 0.5,
            // green 1 and blue 0.
            float p = v * (1 - s), q = v * (1 - s * f), t = v * (1 - s * (1 - f));
            float r, g, b;
            switch (sector)
            {
                case 0: r = v; g = t; b = p; break;
                case 1: r = q; g = v; b = p; break;
                case 2: r = p; g = v; b = t; break;
                case 3: r = p; g = q; b = v; break;
                case 4: r = t; g = p; b = v; break;
                default: r = v; g = p; b = q; break;
            }
            target.X = r;
            target.Y = g;
            target.Z = b;
        }

        private static Vector3 RGBToHSV(AlnoTix.Vector4 color)
        {
            // Value is the largest channel and saturation is the spread divided by it. Grey, with
            // delta 0, keeps hue 0, and black gets saturation 0.
            float max = Math.Max(color.X, Math.Max(color.Y, color.Z));
            float min = Math.Min(color.X, Math.Min(color.Y, color.Z));
            float delta = max - min;
            float h = 0;
            if (delta > 0)
            {
                // Example: (1, 0.5, 0) has red largest, so hue = 60 × 0.5 = 30. (1, 0, 0.5) gives
                // -30, which the step below turns into 330.
                if (max == color.X)
                    h = 60 * (((color.Y - color.Z) / delta) % 6);
                else if (max == color.Y)
                    h = 60 * ((color.Z - color.X) / delta + 2);
                else
                    h = 60 * ((color.X - color.Y) / delta + 4);
            }
            if (h < 0)
                h += 360;
            return new Vector3(h, max > 0 ? delta / max : 0, max);
        }

        private void SetRGBSliders()
        {
            ToSlider(rSlider, valueRH, m_Color.X);
            ToSlider(gSlider, valueGS, m_Color.Y);
            ToSlider(bSlider, valueBV, m_Color.Z);
        }

        private void SetHSVSliders()
        {
            ToSlider(hSlider, valueRH, m_HSV.X);
            ToSlider(sSlider, valueGS, m_HSV.Y);
            ToSlider(lSlider, valueBV, m_HSV.Z);
            // The wheel's value slider and box get the same value, so both value controls agree.
            ToSlider(vSliderWheel, valueWheel, m_HSV.Z);
        }

        private void ColorEdited()
        {
            m_AtmospherePanel.SetProperty(Name, m_Color);
            // Tag may hold a tree node; its tree view is invalidated so that it repaints.
            TreeNode node = Tag as TreeNode;
            if (node != null && node.TreeView != null)
                node.TreeView.Invalidate();
        }

        private void OnColorChanged(object sender, EventArgs e)
        {
            if (m_ChangingColor)
                return;
            m_ChangingColor = true;
            m_Color.X = FromSlider(rSlider, valueRH);
            m_Color.Y = FromSlider(gSlider, valueGS);
            m_Color.Z = FromSlider(bSlider, valueBV);
            // The values are written back so the boxes follow the moved slider, and HSV is then
            // recomputed for the HSV controls.
            SetRGBSliders();
            m_HSV = RGBToHSV(m_Color);
            ColorEdited();
            m_ChangingColor = false;
        }

        private void ApplyHSV()
        {
            // Callers set m_ChangingColor first, so updating the sliders here does not re-enter
            // the handlers.
            HSVToRGB(m_HSV.X, m_HSV.Y, m_HSV.Z, m_Color);
            SetHSVSliders();
            ColorEdited();
        }

        private void OnHueChanged(object sender, EventArgs e)
        {
            if (m_ChangingColor)
                return;
            m_ChangingColor = true;
            m_HSV.X = FromSlider(hSlider, valueRH);
            ApplyHSV();
            m_ChangingColor = false;
        }

        private void OnSaturationChanged(object sender, EventArgs e)
        {
            if (m_ChangingColor)
                return;
            m_ChangingColor = true;
            m_HSV.Y = FromSlider(sSlider, valueGS);
            ApplyHSV();
            m_ChangingColor = false;
        }

        /// <summary>
        /// The value slider of the HSV sliders or of the wheel.
        /// </summary>
        private void OnValueChanged(object sender, EventArgs e)
        {
            if (m_ChangingColor)
                return;
            m_ChangingColor = true;
            // Either value slider can raise this event, and the reading comes from the one that
            // did.
            m_HSV.Z = sender == vSliderWheel ? FromSlider(vSliderWheel, valueWheel) : FromSlider(lSlider, valueBV);
            ApplyHSV();
            m_ChangingColor = false;
        }

        /// <summary>
        /// A box was typed in: its slider follows, and the colour with it.
        /// </summary>
        private void OnNumericValueChanged(object sender, EventArgs e)
        {
            if (m_ChangingColor)
                return;
            m_ChangingColor = true;
            float value = (float)((NumericUpDown)sender).Value;
            // The intensity box changes only W and its slider, leaving red, green, blue and HSV as
            // they are.
            if (sender == valueLum)
            {
                m_Color.W = value;
                luminanceSlider.Value = (float)(value * (luminanceSlider.Maximum * .5));
                ColorEdited();
            }
            else if (sender == valueWheel)
            {
                m_HSV.Z = value;
                ApplyHSV();
            }
            else if (m_btnHSV.Checked)
            {
                // The three boxes are shared: in HSV mode they hold hue, saturation and value, and
                // otherwise red, green and blue.
                if (sender == valueRH) m_HSV.X = value;
                else if (sender == valueGS) m_HSV.Y = value;
                else m_HSV.Z = value;
                ApplyHSV();
            }
            else
            {
                if (sender == valueRH) m_Color.X = value;
                else if (sender == valueGS) m_Color.Y = value;
                else m_Color.Z = value;
                SetRGBSliders();
                // HSV is recomputed so that a later switch to HSV mode starts from this colour.
                m_HSV = RGBToHSV(m_Color);
                ColorEdited();
            }
            m_ChangingColor = false;
        }
    }
}
