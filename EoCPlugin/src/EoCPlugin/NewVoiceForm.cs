/*
 * Collects a new voice name. OK closes the form with DialogResult.OK, and the caller then reads
 * VoiceName.
 */
using System.Windows.Forms;

namespace EoCPlugin
{
    /// <summary>
    /// Asks for the name of a new voice.
    /// </summary>
    public class NewVoiceForm : Form
    {
        private readonly TextBox txtName = new TextBox { Name = "txtName", Dock = DockStyle.Top };

        public NewVoiceForm()
        {
            Text = "New Voice";
            ClientSize = new System.Drawing.Size(260, 55);
            Button ok = new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            Controls.Add(txtName);
            Controls.Add(ok);
            AcceptButton = ok;
        }

        public string VoiceName
        {
            // Trimmed of surrounding whitespace; an empty name is not rejected here.
            get { return txtName.Text.Trim(); }
        }
    }
}
