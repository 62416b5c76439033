/*
 * Shows a small fixed-size dialog with the previewer's name and the version of the running
 * assembly, closed by its single button.
 */
using System.Reflection;
using System.Windows.Forms;

namespace QuaroDex.EngineLayer.EffectPreviewerPlugin
{
    /// <summary>
    /// Names the previewer and its version.
    /// </summary>
    internal class AboutBox : Form
    {
        public AboutBox()
        {
            Text = "About Effect Previewer";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = false;
            ClientSize = new System.Drawing.Size(280, 90);
            var label = new Label
            {
                Text = "Effect Previewer\nVersion " + Assembly.GetExecutingAssembly().GetName().Version,
                Left = 10, Top = 10, Width = 260, Height = 40
            };
            var okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Left = 195, Top = 58, Width = 75 };
            Controls.AddRange(new Control[] { label, okButton });
            // The one button is both accept and cancel, so Enter and Escape each close the dialog
            // with OK.
            AcceptButton = CancelButton = okButton;
        }
    }
}
