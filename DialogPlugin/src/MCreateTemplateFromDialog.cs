/*
 * A modal form that collects a template name, a target file and an export-texts choice, and hosts
 * MTemplateParamPanel for choosing parameters. The caller calls InitForDialog before showing the
 * form. After an OK result it reads TemplateName, TemplateFilePath, ExportText and
 * GetTemplateParams. The form closes with OK only when both the name and the file are non-blank;
 * Cancel closes it without any check.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace AlreRio
{
    /// <summary>
    /// Saves a dialog as a template: the template's name and file, whether the texts go along,
    /// and which of the dialog's flags become parameters (MTemplateParamPanel).
    /// </summary>
    public class MCreateTemplateFromDialog : Form
    {
        private readonly TextBox m_Name;
        private readonly TextBox m_File;
        private readonly CheckBox m_ExportText;
        private readonly MTemplateParamPanel m_Params;
        /// <summary>
        /// Start folder for the Browse dialog. It stays empty until InitForDialog sets it.
        /// </summary>
        private string m_InitialDirectory = "";

        public MCreateTemplateFromDialog()
        {
            Text = "Save Dialog as Template";
            ClientSize = new Size(680, 560);
            StartPosition = FormStartPosition.CenterParent;
            m_Name = new TextBox { Location = new Point(100, 8), Width = 300 };
            m_File = new TextBox { Location = new Point(100, 36), Width = 480 };
            Button browse = new Button { Text = "...", Location = new Point(586, 35), Width = 30 };
            m_ExportText = new CheckBox { Text = "Export texts", Location = new Point(420, 8), Checked = true };
            // The panel is anchored on all four sides, so it is the only control that grows with
            // the form, while OK and Cancel stay pinned to the bottom right.
            m_Params = new MTemplateParamPanel { Location = new Point(8, 64), Size = new Size(664, 450), Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom };
            Button ok = new Button { Text = "OK", Location = new Point(516, 526), Anchor = AnchorStyles.Right | AnchorStyles.Bottom };
            // Cancel carries DialogResult.Cancel and is the form's CancelButton, so both Esc and a
            // click close the form without running OnOK. OK has no preset result, so OnOK decides
            // whether the form closes.
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(597, 526), Anchor = AnchorStyles.Right | AnchorStyles.Bottom };
            browse.Click += OnBrowse;
            ok.Click += OnOK;
            CancelButton = cancel;
            Controls.AddRange(new Control[]
            {
                new Label { Text = "Name:", Location = new Point(8, 11), AutoSize = true }, m_Name, m_ExportText,
                new Label { Text = "File:", Location = new Point(8, 39), AutoSize = true }, m_File, browse,
                m_Params, ok, cancel
            });
        }

        public string TemplateName
        {
            get { return m_Name.Text; }
        }

        public string TemplateFilePath
        {
            get { return m_File.Text; }
        }

        public bool ExportText
        {
            get { return m_ExportText.Checked; }
        }

        public void InitForDialog(IDialog dialog, string initialDirectory)
        {
            // A null directory becomes empty.
            m_InitialDirectory = initialDirectory ?? "";
            // The name is prefilled from the dialog's file name without its extension, so a dialog
            // saved as intro.lsj suggests "intro". The file box is left empty.
            if (dialog != null && !string.IsNullOrEmpty(dialog.FilePath))
                m_Name.Text = System.IO.Path.GetFileNameWithoutExtension(dialog.FilePath);
            m_Params.InitForDialog(dialog);
        }

        /// <summary>
        /// The caller's dictionary is filled by the panel; this form adds nothing of its own.
        /// </summary>
        public void GetTemplateParams(Dictionary<string, List<MTemplateParamInfo>> out_TemplateParams)
        {
            m_Params.GetTemplateParams(out_TemplateParams);
        }

        private void OnBrowse(object sender, EventArgs e)
        {
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.InitialDirectory = m_InitialDirectory;
                dialog.Filter = "Dialog templates (*.lsj)|*.lsj";
                // The current template name is offered as the file name.
                dialog.FileName = m_Name.Text;
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    m_File.Text = dialog.FileName;
            }
        }

        private void OnOK(object sender, EventArgs e)
        {
            // A name or file made only of spaces counts as blank. The properties still return the
            // untrimmed text.
            if (m_Name.Text.Trim().Length == 0 || m_File.Text.Trim().Length == 0)
            {
                MessageBox.Show(this, "Give the template a name and a file.", "Template");
                return;
            }
            // Setting DialogResult on a modal form closes it with that result.
            DialogResult = DialogResult.OK;
        }
    }
}
