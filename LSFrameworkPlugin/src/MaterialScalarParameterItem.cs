/*
 * Editor row for a scalar material parameter, shown as one text box. Every text change raises the
 * value-changed event. InternalApplyToMaterial parses the box and writes the number back.
 * ResetValue restores the value that UpdateInitialState captured, and RefreshEditor shows it
 * again.
 */
using System;
using System.Windows.Forms;

namespace DortaLor
{
    public partial class MaterialScalarParameterItem : MaterialParameterItem
    {
        public TextBox m_TextBox;
        private float m_InitialValue;

        /// <summary>
        /// Shows the stored value using the current culture's number format.
        /// </summary>
        public override void RefreshEditor()
        {
            // float.TryParse in InternalApplyToMaterial also uses the current culture, so what is
            // shown here parses back.
            m_TextBox.Text = ((MaterialScalarParameter)m_Parameter).Value.ToString();
        }

        public override void ResetValue()
        {
            ((MaterialScalarParameter)m_Parameter).Value = m_InitialValue;
            RefreshEditor();
        }

        public override void UpdateInitialState()
        {
            m_InitialValue = ((MaterialScalarParameter)m_Parameter).Value;
        }

        public MaterialScalarParameter ScalarParameter
        {
            get { return (MaterialScalarParameter)m_Parameter; }
        }

        public TextBox BuildControl(MaterialScalarParameter parameter)
        {
            m_TextBox = new TextBox();
            // With DockStyle.Fill, the layout overrides the Location and Size set below.
            m_TextBox.Dock = DockStyle.Fill;            
            m_TextBox.Location = new System.Drawing.Point(116, 3);
            m_TextBox.Name = "textBox " + parameter.ParameterName;
            m_TextBox.Size = new System.Drawing.Size(302, 20);
            m_TextBox.Text = parameter.Value.ToString();
            // This fires on every keystroke, including text that does not parse.
            m_TextBox.TextChanged += new EventHandler(OnTextChanged);
            return m_TextBox;
        }

        /// <summary>
        /// An unparsable box keeps the current value. Returns true only when the stored value
        /// actually changes.
        /// </summary>
        protected override bool InternalApplyToMaterial()
        {
            float val = ((MaterialScalarParameter)m_Parameter).Value;
            if (!float.TryParse(m_TextBox.Text, out val))
                return false;
            // The comparison is exact, so typing "1.50" over 1.5 returns false and writes nothing.
            if (((MaterialScalarParameter)m_Parameter).Value != val)
            {
                ((MaterialScalarParameter)m_Parameter).Value = val;
                return true;
            }

            return false;
        }

        void OnTextChanged(object sender, EventArgs args)
        {
            // The event is raised with null arguments.
            raise_OnValueChanged(this, null);
        }
    }
}
