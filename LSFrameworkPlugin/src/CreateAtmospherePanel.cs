/*
 * A fixed-size dialog that asks for the name of a new atmosphere and closes with OK or Cancel; the
 * caller reads the name with GetAtmosphereName after ShowDialog.
 */
using System;
using System.Windows.Forms;

namespace DortaLor
{
    /// <summary>
    /// Asks for the name of a new atmosphere setting.
    /// </summary>
    public class CreateAtmospherePanel : Form
    {
        private readonly TextBox m_Name = new TextBox();

        public CreateAtmospherePanel()
        {
            Text = "New atmosphere";
            Width = 300;
            Height = 120;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            m_Name.Dock = DockStyle.Top;
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
            Controls.Add(m_Name);
            Controls.Add(ok);
            Controls.Add(cancel);
            // Enter presses OK and Escape presses Cancel.
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public string GetAtmosphereName()
        {
            // Leading and trailing spaces are removed, so "  Fog " gives "Fog" and input of only
            // spaces gives an empty string.
            return m_Name.Text.Trim();
        }
    }
}
