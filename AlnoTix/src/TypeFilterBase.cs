/*
 * A filter driven by a toolbar toggle button, where Enabled is the inverse of the button's Checked
 * state. A left click toggles the button by hand. A right click forces it checked, asks for all
 * other filters to be cleared, and suppresses the Click that follows it.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace AlnoTix
{
    public abstract class TypeFilterBase : EditableObjectFilter 
    {
        private ToolStripButton m_Button;
        /// <summary>
        /// Set on each mouse press so that the Click handler can tell a right click from a left
        /// one.
        /// </summary>
        private Boolean m_RightMouseDown;

        public TypeFilterBase(String name, String description, Image image)
            : base(name, description, false, null)
        {
            m_Button = new ToolStripButton();
            // The button starts checked, so the filter is reported as disabled. This is set before
            // the handlers are attached, so no state-change event fires here.
            m_Button.Checked = true;
            // Automatic toggling is off so that Btn_CheckedClicked can toggle on a left click and
            // skip a right click.
            m_Button.CheckOnClick = false;
            m_Button.CheckState = CheckState.Checked;
            m_Button.DisplayStyle = ToolStripItemDisplayStyle.Image;
            m_Button.ImageTransparentColor = System.Drawing.Color.Magenta;
            m_Button.Image = image;
            m_Button.Text = description;
            m_Button.ToolTipText = description;
            m_Button.Size = new System.Drawing.Size(32, 32);

            m_Button.CheckedChanged += new System.EventHandler(Btn_CheckedChanged);
            m_Button.Click += new System.EventHandler(Btn_CheckedClicked);
            m_Button.MouseDown += new MouseEventHandler(BtnTypeFilter_ClearAllButSender);
        }

        public ToolStripButton Button
        {
            get { return m_Button; }
        }

        /// <summary>
        /// FilterStateChanged is raised only when Enabled actually changes, so setting an
        /// already-checked button to checked raises nothing.
        /// </summary>
        protected void Btn_CheckedChanged(System.Object sender, System.EventArgs e)
    {
        Boolean oldEnabledState = Enabled;
 	    Enabled = !(sender as ToolStripButton).Checked;
        if (oldEnabledState != Enabled)
        {
            raise_FilterStateChanged(this, new System.EventArgs());
        }
    }

    protected void Btn_CheckedClicked(System.Object sender, System.EventArgs e)
    {
        // A right click also fires Click; the MouseDown handler has already set the state.
        if (m_RightMouseDown)
        {
            m_RightMouseDown = false;
            return;
        }
        m_Button.Checked = !m_Button.Checked;
    }

    protected void BtnTypeFilter_ClearAllButSender(System.Object sender, System.Windows.Forms.MouseEventArgs e)
    {
        // The flag is recorded for every button, so a left press clears any leftover right-click
        // state.
        m_RightMouseDown = (e.Button == MouseButtons.Right);
        if (e.Button == MouseButtons.Right)
        {
            m_Button.Checked = true;
            raise_FilterClearAllButSender(this, new System.EventArgs());
        }
    }
    }
}
