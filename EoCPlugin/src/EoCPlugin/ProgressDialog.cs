/*
 * A modal progress box for work done elsewhere. The caller sets Title, Info and Progress during
 * the work and calls Finish at the end, which closes the box with OK. The Cancel button closes it
 * with Cancel, and Reset prepares the box for another run.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace EoCPlugin
{
    /// <summary>
    /// Modal progress of a background task: a title, a bar, an info line and a Cancel button.
    /// Finish closes it with OK; Cancel closes it with Cancel.
    /// </summary>
    public class ProgressDialog : Form
    {
        private ProgressBar m_ProgressBar;
        private Label m_InfoLabel;
        private Button m_CancelButton;
        private bool m_Finished;

        public ProgressDialog()
        {
            m_ProgressBar = new ProgressBar { Location = new Point(12, 12), Size = new Size(360, 20), Minimum = 0, Maximum = 100 };
            m_InfoLabel = new Label { Location = new Point(12, 40), Size = new Size(360, 20) };
            m_CancelButton = new Button { Location = new Point(297, 66), Size = new Size(75, 24), Text = "Cancel", DialogResult = DialogResult.Cancel };
            Controls.Add(m_ProgressBar);
            Controls.Add(m_InfoLabel);
            Controls.Add(m_CancelButton);
            CancelButton = m_CancelButton;
            ClientSize = new Size(384, 100);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            // Without a control box the window closes only through Cancel, Escape via
            // CancelButton, or Finish.
            ControlBox = false;
            StartPosition = FormStartPosition.CenterParent;
        }

        public string Title
        {
            get { return Text; }
            set { Text = value; }
        }

        public int Progress
        {
            get { return m_ProgressBar.Value; }
            // Out-of-range values are clamped rather than throwing: 150 shows 100 and -5 shows 0.
            set { m_ProgressBar.Value = Math.Max(m_ProgressBar.Minimum, Math.Min(m_ProgressBar.Maximum, value)); }
        }

        public string Info
        {
            get { return m_InfoLabel.Text; }
            set { m_InfoLabel.Text = value; }
        }

        public bool CancelEnabled
        {
            get { return m_CancelButton.Enabled; }
            set { m_CancelButton.Enabled = value; }
        }

        public void Reset()
        {
            m_Finished = false;
            Progress = 0;
            Info = string.Empty;
            // Clearing the finished flag keeps a reused box from closing itself in OnShown.
            DialogResult = DialogResult.None;
        }

        public void Finish()
        {
            m_Finished = true;
            Progress = m_ProgressBar.Maximum;
            // While the box is hidden only the flag is set, and OnShown closes the box when it
            // appears, so a task that ends before ShowDialog is not missed. Call this on the UI
            // thread.
            if (Visible)
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        /// <summary>
        /// A task that finished before the dialog came up closes it at once.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            if (m_Finished)
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }
    }
}
