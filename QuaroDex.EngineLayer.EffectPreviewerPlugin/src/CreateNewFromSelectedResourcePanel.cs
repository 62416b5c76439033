/*
 * Prompts for a resource name, prefilled with a suggestion, and gives the trimmed entry through
 * NewResourceName once the dialog closes.
 */
using System;
using System.Windows.Forms;

namespace QuaroDex.EngineLayer.EffectPreviewerPlugin
{
    /// <summary>
    /// Asks for the name of a new resource made from the selected one; OK only with a name that
    /// differs from the original.
    /// </summary>
    internal class CreateNewFromSelectedResourcePanel : Form
    {
        private readonly TextBox nameTextBox;
        private readonly Button okButton;

        public CreateNewFromSelectedResourcePanel(string originalName, string suggestedName)
        {
            Text = "Create new from " + originalName;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = false;
            ClientSize = new System.Drawing.Size(320, 90);

            var label = new Label { Text = "New resource name:", Left = 10, Top = 10, AutoSize = true };
            nameTextBox = new TextBox { Text = suggestedName, Left = 10, Top = 30, Width = 300 };
            okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Left = 154, Top = 58, Width = 75 };
            var cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Left = 235, Top = 58, Width = 75 };
            // Rechecked on each edit: the trimmed name must not be empty and must differ from the
            // original, ignoring case, so "Fire " against an original "fire" keeps OK disabled, as
            // does a name of only spaces.
            nameTextBox.TextChanged += (sender, args) =>
                okButton.Enabled = NewResourceName.Length > 0 && !string.Equals(NewResourceName, originalName, StringComparison.OrdinalIgnoreCase);
            Controls.AddRange(new Control[] { label, nameTextBox, okButton, cancelButton });
            AcceptButton = okButton;
            CancelButton = cancelButton;
        }

        public string NewResourceName
        {
            // Leading and trailing spaces are removed here, so callers get the same string the OK
            // check saw.
            get { return nameTextBox.Text.Trim(); }
        }
    }
}
