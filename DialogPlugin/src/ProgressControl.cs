using System;
using System.Drawing;
using System.Windows.Forms;

namespace AlreRio
{
    /// <summary>
    /// Progress window of a long run (dialog conversion): shows the item in work and closes when
    /// the run is done or aborted.
    /// </summary>
    public class ProgressControl : Form
    {
        private readonly ProgressBar m_ProgressBar;
        private readonly Label m_ItemLabel;

        public ProgressControl()
        {
            Text = "Processing...";
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            ClientSize = new Size(420, 64);
            m_ItemLabel = new Label { Location = new Point(8, 8), Size = new Size(404, 18), AutoEllipsis = true };
            m_ProgressBar = new ProgressBar { Location = new Point(8, 32), Size = new Size(404, 22) };
            Controls.Add(m_ItemLabel);
            Controls.Add(m_ProgressBar);
        }

        public void UpdateProgress(int current, int max, string item)
        {
            m_ProgressBar.Maximum = Math.Max(max, 1);
            m_ProgressBar.Value = Math.Max(0, Math.Min(current, m_ProgressBar.Maximum));
            m_ItemLabel.Text = item;
        }

        public void DoneProcessing()
        {
            Close();
        }

        public void AbortProcessing()
        {
            MessageBox.Show(this, "Processing was aborted.", "Aborted");
            Close();
        }
    }
}
