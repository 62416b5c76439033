using System;
using System.Windows.Forms;

namespace AlnoTix
{
    /// <summary>
    /// Asks for the settings the editor cannot start without (the Perforce connection when it is
    /// used). Abort stops the start.
    /// </summary>
    public class InitSettings : Form
    {
        private readonly Configuration m_Configuration;

        public InitSettings(Configuration configuration)
        {
            m_Configuration = configuration;

            Text = "Editor settings";
            Width = 500;
            Height = 400;
            StartPosition = FormStartPosition.CenterScreen;

            PropertyGrid grid = new PropertyGrid { Dock = DockStyle.Fill, SelectedObject = configuration };
            Button okButton = new Button { Text = "OK", Dock = DockStyle.Right };
            Button abortButton = new Button { Text = "Abort", DialogResult = DialogResult.Abort, Dock = DockStyle.Right };
            okButton.Click += OnOkClicked;
            Panel buttons = new Panel { Dock = DockStyle.Bottom, Height = 28 };
            buttons.Controls.Add(okButton);
            buttons.Controls.Add(abortButton);

            Controls.Add(grid);
            Controls.Add(buttons);
            CancelButton = abortButton;
        }

        /// <summary>
        /// True when Perforce is not used or its server, user and workspace are given.
        /// </summary>
        public bool IsValid()
        {
            return !m_Configuration.UseP4
                || (!string.IsNullOrEmpty(m_Configuration.Server)
                    && !string.IsNullOrEmpty(m_Configuration.User)
                    && !string.IsNullOrEmpty(m_Configuration.Workspace));
        }

        /// <summary>
        /// OK saves and closes only once the settings are valid.
        /// </summary>
        private void OnOkClicked(object sender, EventArgs e)
        {
            if (!IsValid())
            {
                MessageBox.Show(this, "Please enter the Perforce server, user and workspace, or turn Perforce off.", Text);
                return;
            }
            m_Configuration.Save();
            DialogResult = DialogResult.OK;
        }
    }
}
