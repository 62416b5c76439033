/*
 * Editor row for a four-component material parameter, shown as four boxes. In colour mode the
 * boxes show the bytes of m_CachedColor. Otherwise they show the raw X, Y, Z and W floats.
 * Applying parses each box and, when a box fails to parse, keeps that channel's current value. In
 * colour mode the result is converted back to linear floats. Reset restores the captured initial
 * value and rebuilds the cached colour, which RefreshEditor depends on.
 */
using System.Windows.Forms;
using BelraLor;
using System.Drawing;
using AlnoTix;

namespace DortaLor
{
    public partial class MaterialVector4ParameterItem : MaterialParameterVecItem
    {
        private Vector4 m_InitialValue;

        /// <summary>
        /// Same as the vector3 row, with a fourth box for alpha or W.
        /// </summary>
        public override void RefreshEditor()
        {
            // All box writes happen between Lock and Unlock. Any new box writes belong inside that
            // pair.
            Lock();

            MaterialVector4Parameter param = (MaterialVector4Parameter)m_Parameter;
            Vector4 val;

            if (param.IsColor)
            {
                // Colour mode reads the cached colour, not Value. Whatever changes Value must
                // update m_CachedColor as well, as ResetValue does.
                m_TextBoxes[0].Text = m_CachedColor.R.ToString();
                m_TextBoxes[1].Text = m_CachedColor.G.ToString();
                m_TextBoxes[2].Text = m_CachedColor.B.ToString();
                m_TextBoxes[3].Text = m_CachedColor.A.ToString();
            }
            else
            {
                val = param.Value;
                m_TextBoxes[0].Text = val.X.ToString();
                m_TextBoxes[1].Text = val.Y.ToString();
                m_TextBoxes[2].Text = val.Z.ToString();
                m_TextBoxes[3].Text = val.W.ToString();
            }
            

            Unlock();
        }

        public override void ResetValue()
        {
            ((MaterialVector4Parameter)m_Parameter).Value = m_InitialValue;

            if (((MaterialVector4Parameter)m_Parameter).IsColor)
            {
                // W is passed as alpha, so the cached colour round-trips the fourth channel as a
                // byte.
                Color color = ColorHelpers.LinearToSrgb(m_InitialValue.X, m_InitialValue.Y, m_InitialValue.Z, m_InitialValue.W);
                // This is set before RefreshEditor runs, which reads it.
                m_CachedColor = color;
            }

            RefreshEditor();
        }

        public override void UpdateInitialState()
        {
            // Captured by the constructor and by the base class's own calls. This is the value
            // ResetValue returns to.
            m_InitialValue = ((MaterialVector4Parameter)m_Parameter).Value;
        }

        public MaterialVector4Parameter Vec4Parameter
        {
            get { return (MaterialVector4Parameter)m_Parameter; }
        }

        protected override bool InternalApplyToMaterial()
        {
            float channel0;
            float channel1;
            float channel2;
            float channel3;

            Vector4 newVal;

            // Alpha passes through the sRGB helpers together with RGB. Whatever the helper does to
            // it becomes the new W, so W is quantised to 256 steps.
            if (((MaterialVector4Parameter)m_Parameter).IsColor)
            {
                Color color = ColorHelpers.LinearToSrgb(
                    ((MaterialVector4Parameter)m_Parameter).Value.X,
                    ((MaterialVector4Parameter)m_Parameter).Value.Y,
                    ((MaterialVector4Parameter)m_Parameter).Value.Z,
                    ((MaterialVector4Parameter)m_Parameter).Value.W
                    );


                // The current colour's bytes are the fallback: with boxes "255", "abc", "0",
                // "128", green keeps its current byte.
                int rc = color.R;
                int gc = color.G;
                int bc = color.B;
                int ac = color.A;

                int parsedInt;
                // int.TryParse rejects "12.5" or an empty box, so that channel keeps its current
                // byte.
                if (int.TryParse(m_TextBoxes[0].Text, out parsedInt)) rc = parsedInt;
                if (int.TryParse(m_TextBoxes[1].Text, out parsedInt)) gc = parsedInt;
                if (int.TryParse(m_TextBoxes[2].Text, out parsedInt)) bc = parsedInt;
                if (int.TryParse(m_TextBoxes[3].Text, out parsedInt)) ac = parsedInt;

                // Any box outside 0 to 255 makes FromArgb throw; the type-time clamp normally
                // prevents this.
                Color newColor = Color.FromArgb(ac, rc, gc, bc);

                // Every channel goes through a byte and back, so even unedited RGB channels can
                // come back slightly different. In that case apply writes the rounded value and
                // returns true.
                ColorHelpers.SrgbToLinear(newColor, out channel0, out channel1, out channel2, out  channel3);

                newVal = new Vector4(channel0, channel1, channel2, channel3);
            }
            else
            {
                // In non-colour mode the current components are the fallbacks for boxes that fail
                // to parse.
                channel0 = ((MaterialVector4Parameter)m_Parameter).Value.X;
                channel1 = ((MaterialVector4Parameter)m_Parameter).Value.Y;
                channel2 = ((MaterialVector4Parameter)m_Parameter).Value.Z;
                channel3 = ((MaterialVector4Parameter)m_Parameter).Value.W;

                float parsedFloat;
                if (float.TryParse(m_TextBoxes[0].Text, out parsedFloat)) channel0 = parsedFloat;
                if (float.TryParse(m_TextBoxes[1].Text, out parsedFloat)) channel1 = parsedFloat;
                if (float.TryParse(m_TextBoxes[2].Text, out parsedFloat)) channel2 = parsedFloat;
                if (float.TryParse(m_TextBoxes[3].Text, out parsedFloat)) channel3 = parsedFloat;

                newVal = new Vector4(channel0, channel1, channel2, channel3);
            }

            // Returns true only when the rebuilt vector differs from the stored one, and only in
            // that case writes it.
            if (((MaterialVector4Parameter)m_Parameter).Value != newVal)
            {
                ((MaterialVector4Parameter)m_Parameter).Value = newVal;
                return true;
            }

            return false;
        }
    }
}
