/*
 * Collects a type and a name for a new speaker entry. OK closes the form with DialogResult.OK, and
 * the caller then reads SpeakerType and SpeakerName.
 */
using System.Windows.Forms;

namespace EoCPlugin
{
    /// <summary>
    /// Asks for the name of a new speaker or speaker group ("Speaker" or "Group").
    /// </summary>
    public class NewSpeakerForm : Form
    {
        /// <summary>
        /// DropDownList limits the choice to the listed items, and index 0 preselects "Speaker".
        /// </summary>
        private readonly ComboBox cbType = new ComboBox { Name = "cbType", Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly TextBox txtName = new TextBox { Name = "txtName", Dock = DockStyle.Top };

        public NewSpeakerForm()
        {
            Text = "New Speaker";
            ClientSize = new System.Drawing.Size(260, 80);
            cbType.Items.AddRange(new object[] { "Speaker", "Group" });
            cbType.SelectedIndex = 0;
            Button ok = new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            Controls.Add(txtName);
            Controls.Add(cbType);
            Controls.Add(ok);
            AcceptButton = ok;
        }

        public string SpeakerType
        {
            get { return (string)cbType.SelectedItem; }
        }

        public string SpeakerName
        {
            // Surrounding whitespace is removed, and an empty result is not rejected here.
            get { return txtName.Text.Trim(); }
        }
    }
}
