using System;
using System.Drawing;
using System.Windows.Forms;
using VisualHint.SmartPropertyGrid;

namespace AlreRio
{
    /// <summary>
    /// The drop-down window of a flag parameter cell: holds the list of parameter values
    /// (MFlagDropDownContentListBox) and closes on a pick, Enter, Escape or losing focus, raising
    /// MustBeClosed with DropDownContentClosedEventArgs.
    /// </summary>
    public class MFlagParamContainer : Form
    {
        private readonly IFlagInfo m_Info;
        private readonly bool m_PreventResizable;
        private MFlagDropDownContentListBox m_Content;
        private bool m_Closing;

        public event EventHandler MustBeClosed;

        public MFlagParamContainer(IFlagInfo info, bool preventResizable)
        {
            m_Info = info;
            m_PreventResizable = preventResizable;
            FormBorderStyle = preventResizable ? FormBorderStyle.FixedSingle : FormBorderStyle.SizableToolWindow;
            ControlBox = false;
            Text = "";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            KeyPreview = true;
        }

        /// <summary>Set when the drop-down opens above its cell, so resizing happens at the top.</summary>
        public bool ResizeTop { get; set; }

        public Control ContentControl
        {
            get { return m_Content; }
        }

        public IDropDownContent DropDownContent
        {
            get { return m_Content; }
        }

        public int SelectedIndex
        {
            get { return m_Content != null ? m_Content.GetSelectedIndex() : -1; }
        }

        /// <summary>Fills the list for the property, or empties the container with null.</summary>
        public void SetContent(PropertyEnumerator propEnum, string currentValue)
        {
            if (m_Content != null)
            {
                Controls.Remove(m_Content);
                m_Content.Dispose();
                m_Content = null;
            }
            if (propEnum == null)
                return;

            m_Content = new MFlagDropDownContentListBox(m_Info);
            m_Content.InitializeContent(propEnum, currentValue, null);
            m_Content.Click += (s, e) => { if (m_Content.HasToBeClosedOnClick()) Close(true); };
            Controls.Add(m_Content);
            ClientSize = new Size(Math.Max(ClientSize.Width, m_Content.Width), m_Content.Height);
        }

        /// <summary>Shows the drop-down and returns once it was closed.</summary>
        public void DoModalLoop()
        {
            m_Closing = false;
            Show();
            Activate();
            while (Visible && !m_Closing && !IsDisposed)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
                Close(true);
            else if (e.KeyCode == Keys.Escape)
                Close(false);
            else
                base.OnKeyDown(e);
        }

        protected override void OnDeactivate(EventArgs e)
        {
            base.OnDeactivate(e);
            Close(false);
        }

        private void Close(bool toBeValidated)
        {
            if (m_Closing)
                return;
            m_Closing = true;
            EventHandler handler = MustBeClosed;
            if (handler != null)
                handler(this, new DropDownContentClosedEventArgs(toBeValidated, null));
        }
    }
}
