/*
 * Three-channel vector editor whose behavior depends on the parameter's IsColor flag. Plain
 * vectors are shown and parsed as floats. Colors are shown as 0–255 sRGB bytes and converted back
 * to linear floats on apply. An initial value is kept for ResetValue to restore. In color mode,
 * ResetValue rebuilds the cached picker color from that initial value before refreshing.
 */
using BelraLor;
using AlnoTix;
using System.Windows.Forms;
using System.Drawing;

namespace DortaLor
{
    public partial class MaterialVector3ParameterItem : MaterialParameterVecItem
    {
        private Vector3 m_InitialValue;

        /// <summary>
        /// In color mode the boxes are filled from m_CachedColor, not from the parameter. Unlock
        /// then clears that cache to Color.Empty, so a refresh without a newly cached color shows 0
        /// in every box.
        /// </summary>
        public override void RefreshEditor()
        {
            Lock();

            MaterialVector3Parameter param = (MaterialVector3Parameter)m_Parameter;           
            Vector3 val;

            if (param.IsColor)
            {
                m_TextBoxes[0].Text = m_CachedColor.R.ToString();
                m_TextBoxes[1].Text = m_CachedColor.G.ToString();
                m_TextBoxes[2].Text = m_CachedColor.B.ToString();
            }
            else
            {
                val = param.Value;
                m_TextBoxes[0].Text = val.X.ToString();
                m_TextBoxes[1].Text = val.Y.ToString();
                m_TextBoxes[2].Text = val.Z.ToString();
            }

            Unlock();
        }

        /// <summary>
        /// The cache is rebuilt before RefreshEditor runs because, in color mode, RefreshEditor
        /// reads only m_CachedColor.
        /// </summary>
        public override void ResetValue()
        {
            ((MaterialVector3Parameter)m_Parameter).Value = m_InitialValue;

            if (((MaterialVector3Parameter)m_Parameter).IsColor)
            {
                Color color = ColorHelpers.LinearToSrgb(m_InitialValue.X, m_InitialValue.Y, m_InitialValue.Z, 1.0f);
                m_CachedColor = color;
            }

            RefreshEditor();
        }

        public override void UpdateInitialState()
        {
            m_InitialValue = ((MaterialVector3Parameter)m_Parameter).Value;
        }

        public MaterialVector3Parameter Vec3Parameter
        {
            get { return (MaterialVector3Parameter)m_Parameter; }
        }

        protected override bool InternalApplyToMaterial()
        {
            float channel0;
            float channel1;
            float channel2;

            Vector3 newVal;

            // A box that does not parse keeps its channel's current value, converted from linear
            // to an sRGB byte. The three bytes go back through SrgbToLinear with the alpha result
            // discarded. Color.FromArgb throws if a parsed channel lies outside 0–255.
            if (((MaterialVector3Parameter)m_Parameter).IsColor)
            {
                MaterialVector3Parameter vec3 = (MaterialVector3Parameter)m_Parameter;
                Color color = ColorHelpers.LinearToSrgb( vec3.Value.X, vec3.Value.Y, vec3.Value.Z, 1.0f );

                int rc = color.R;
                int gc = color.G;
                int bc = color.B;

                rc = int.TryParse(m_TextBoxes[0].Text, out int r) ? r : rc;
                gc = int.TryParse(m_TextBoxes[1].Text, out int g) ? g : gc;
                bc = int.TryParse(m_TextBoxes[2].Text, out int b) ? b : bc;

                Color newColor = Color.FromArgb(255, rc, gc, bc);

                ColorHelpers.SrgbToLinear(newColor, out channel0, out channel1, out channel2, out float _);
                newVal = new Vector3(channel0, channel1, channel2);
            }
            else
            {
                channel0 = ((MaterialVector3Parameter)m_Parameter).Value.X;
                channel1 = ((MaterialVector3Parameter)m_Parameter).Value.Y;
                channel2 = ((MaterialVector3Parameter)m_Parameter).Value.Z;

                channel0 = float.TryParse(m_TextBoxes[0].Text, out float x) ? x : channel0;
                channel1 = float.TryParse(m_TextBoxes[1].Text, out float y) ? y : channel1;
                channel2 = float.TryParse(m_TextBoxes[2].Text, out float z) ? z : channel2;

                newVal = new Vector3(channel0, channel1, channel2);
            }


            // Returns true only when the vector differs from the current value and has been
            // written to the parameter.
            if (((MaterialVector3Parameter)m_Parameter).Value != newVal)
            {
                ((MaterialVector3Parameter)m_Parameter).Value = newVal;
                return true;
            }

            return false;
        }
    }
}
