/*
 * Two-channel vector editor. It shows a MaterialVector2Parameter's X and Y in two text boxes and
 * keeps the value seen at construction or at UpdateInitialState, so ResetValue can restore it.
 * Applying parses the boxes back into the parameter.
 */
using System.Windows.Forms;
using BelraLor;

namespace DortaLor
{
    public class MaterialVector2ParameterItem : MaterialParameterVecItem
    {
        private Vector2 m_InitialValue;

        public MaterialVector2ParameterItem(MaterialVector2Parameter parameter)
            : base(parameter, 2, false)
        {
            m_InitialValue = parameter.Value;
            RefreshEditor();
        }


        public override void RefreshEditor()
        {
            // Locking stops each of the two text assignments from raising OnValueChanged; Unlock
            // raises it once at the end.
            Lock();

            Vector2 val = ((MaterialVector2Parameter)m_Parameter).Value;
            m_TextBoxes[0].Text = val.X.ToString();
            m_TextBoxes[1].Text = val.Y.ToString();

            Unlock();
        }

        public override void ResetValue()
        {
            ((MaterialVector2Parameter)m_Parameter).Value = m_InitialValue;
            RefreshEditor();
        }

        public override void UpdateInitialState()
        {
            m_InitialValue = ((MaterialVector2Parameter)m_Parameter).Value;
        }

        public MaterialVector2Parameter Vec2Parameter
        {
            get { return (MaterialVector2Parameter)m_Parameter; }
        }

        /// <summary>
        /// A box whose text does not parse as a float keeps that channel's current value. For
        /// example, "abc" in X and "2" in Y changes only Y. Returns true only when the assembled
        /// vector differs from the current value and was written.
        /// </summary>
        protected override bool InternalApplyToMaterial()
        {            
            float x = ((MaterialVector2Parameter)m_Parameter).Value.X;
            float y = ((MaterialVector2Parameter)m_Parameter).Value.Y;

            float px, py;
            if (float.TryParse(m_TextBoxes[0].Text, out px)) x = px;
            if (float.TryParse(m_TextBoxes[1].Text, out py)) y = py;
            Vector2 val = new Vector2(x, y);

            if (((MaterialVector2Parameter)m_Parameter).Value != val)
            {
                ((MaterialVector2Parameter)m_Parameter).Value = val;
                return true;
            }

            return false;
        }
    }
}
