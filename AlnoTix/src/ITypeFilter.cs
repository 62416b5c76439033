/*
 * Base for type filters that each own a toolbar toggle whose checked state is the inverse of
 * Enabled. A left click flips the check, and the CheckedChanged handler updates Enabled and raises
 * FilterStateChanged. A right press forces the button checked and asks listeners to clear every
 * other filter; a flag makes the Click that follows it do nothing.
 */
using System.Drawing;
using System.Windows.Forms;

namespace AlnoTix
{
    public abstract class ITypeFilter : EditableObjectFilter
    {
        private ToolStripButton m_Button;
        private bool m_RightMouseDown;

        public ITypeFilter(string name, string description, System.Drawing.Image image)
            : base(name, description, false, null)
        {
            m_Button = new ToolStripButton();
            m_Button.Checked = true;
            // CheckOnClick is off because Btn_CheckedClicked toggles by hand, so that a right
            // click can be ignored.
            m_Button.CheckOnClick = false;
            m_Button.CheckState = CheckState.Checked;
            m_Button.DisplayStyle = ToolStripItemDisplayStyle.Image;
            m_Button.ImageTransparentColor = Color.Magenta;
            m_Button.Image = image;
            m_Button.Text = description;
            m_Button.ToolTipText = description;
            m_Button.Size = new Size(32, 32);
            // The handlers are attached after the initial Checked setup, so that setup raises no
            // CheckedChanged.
            m_Button.CheckedChanged += new System.EventHandler(Btn_CheckedChanged);
            m_Button.Click += new System.EventHandler(Btn_CheckedClicked);
            m_Button.MouseDown += new MouseEventHandler(BtnTypeFilter_ClearAllButSender);
        }

        public ToolStripButton Button
        {
            get { return m_Button; }
        }

        protected void Btn_CheckedChanged(object sender, System.EventArgs e)
        {
            bool reevaluate = Enabled;
            Enabled = !((ToolStripButton)sender).Checked;

            // Raises the event only if Enabled really changed.
            if( reevaluate != Enabled )
            {
                raise_FilterStateChanged(this, new System.EventArgs());
            }
        }

        protected void Btn_CheckedClicked(object sender, System.EventArgs e)
        {
            // A right click also fires Click. The MouseDown handler has already set the state, so
            // it is left as it is.
            if( m_RightMouseDown )
            {
                m_RightMouseDown = false;
                return;
            }
            m_Button.Checked = !m_Button.Checked;
        }

        protected void BtnTypeFilter_ClearAllButSender(object sender, MouseEventArgs e)
        {
            m_RightMouseDown = (e.Button == MouseButtons.Right);
            if(e.Button == MouseButtons.Right)
            {
                // If the button was unchecked, this fires Btn_CheckedChanged, which turns this
                // filter off before the clear-all request.
                m_Button.Checked = true;
                raise_FilterClearAllButSender( this, new System.EventArgs() );
            }
        }
    }
}
