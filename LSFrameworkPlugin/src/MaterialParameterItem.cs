/*
 * Base for one editor row of a material parameter. Each row pairs a checkbox for the parameter's
 * Enabled flag with a value control supplied by the subclass, and Append places both side by side
 * in a TableLayoutPanel. Toggling the checkbox enables or disables the value control and raises
 * OnValueChanged. ApplyToMaterial later writes either the enabled state or, when that is
 * unchanged, the edited value through InternalApplyToMaterial. CompareTo lets a list of items be
 * sorted by parameter name.
 */
using System;
using System.Windows.Forms;
using BelraLor;

namespace DortaLor
{
    public abstract class MaterialParameterItem : IComparable
    {
        public event EventHandler<EventArgs> OnValueChanged;

        protected void raise_OnValueChanged(object sender, EventArgs e)
        {
            EventHandler<EventArgs> handler = OnValueChanged;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        protected IMaterialParameter m_Parameter;
        public IMaterialParameter Parameter
        {
            get { return m_Parameter; }
        }

        protected CheckBox m_ChekBox;
        protected Control m_Control;

        public MaterialParameterItem(IMaterialParameter parameter, Control  control)
        {          
            m_Parameter = parameter;
            
            m_ChekBox = new CheckBox();

            m_Control = control;

            m_ChekBox.AutoSize = true;
            m_ChekBox.Dock = DockStyle.Fill;            
            m_ChekBox.Location = new System.Drawing.Point(3, 0);
            m_ChekBox.Name = m_Parameter.ParameterName;
            m_ChekBox.Checked = m_Parameter.Enabled;
            m_ChekBox.CheckedChanged += new EventHandler(OnCheckedChanged);
            m_ChekBox.Size = new System.Drawing.Size(107, 26);
            m_ChekBox.Text = m_Parameter.ParameterName;

            // The value control starts out enabled only when the parameter is, matching the
            // checkbox's initial state.
            m_Control.Enabled = parameter.Enabled;
        }

        public abstract void RefreshEditor();
        public abstract void ResetValue();
        public abstract void UpdateInitialState();

        /// <summary>
        /// Writes at most one kind of change per call. If the checkbox differs from Enabled, only
        /// the flag is written and true is returned, even if the value was also edited. Otherwise
        /// the result is whatever the subclass reports.
        /// </summary>
        public virtual bool ApplyToMaterial()
        {
            bool isEnabled = m_ChekBox.Checked;

            if (m_Parameter.Enabled != isEnabled)
            {
                m_Parameter.Enabled = isEnabled;
            }
            else
            {
                if (!InternalApplyToMaterial())
                {
                    return false;
                }
            }

            return true;
        }

        protected abstract bool InternalApplyToMaterial();

        /// <summary>
        /// The old RowCount becomes the index of the new 26-pixel row. With 3 rows, the checkbox
        /// lands in column 0, row 3, and the control in column 1, row 3.
        /// </summary>
        public void Append(TableLayoutPanel tableLayoutPanel)
        {
             int rowCount = tableLayoutPanel.RowCount;
             tableLayoutPanel.RowCount = tableLayoutPanel.RowCount + 1;
             tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 26));
             tableLayoutPanel.Controls.Add(m_ChekBox, 0, rowCount);
             tableLayoutPanel.Controls.Add(m_Control, 1, rowCount);
         }

        #region IComparable Members

        public virtual int CompareTo(object obj)
        {
           // A non-item argument makes this cast throw. Names are ordered by the culture-sensitive
           // String.Compare.
           MaterialParameterItem item = (MaterialParameterItem)obj;
           return String.Compare(m_Parameter.ParameterName, item.m_Parameter.ParameterName);
        }

        #endregion

        private void OnCheckedChanged(object sender, EventArgs e)
        {
            m_Control.Enabled = m_ChekBox.Checked;

            if (OnValueChanged != null)
            {
                // Subscribers receive this item as sender and null event args.
                OnValueChanged(this, null);
            }
        }
    }
}
