/*
 * Lets the user pick two versions of one dialog file and loads each as a dialog instance for
 * comparison. Setting FilePath fills both lists with the local-file entry, followed by one entry
 * per record that GetFileHistory returns. Clicking Diff loads both selections through Load, stores
 * them in DialogV1 and DialogV2 and closes with OK. If either load fails, the one that did load is
 * destroyed and both are cleared, so the properties hold a full pair or nothing. Reset only drops
 * the references; it never destroys the instances.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using BelraLor.VersionControl;

namespace AlreRio
{
    /// <summary>
    /// Picks two versions of a dialog file (from its version control history, or the local file)
    /// and loads both read-only for the diff view: DialogV1 is the first, DialogV2 the second.
    /// </summary>
    public class MDiffDialog : Form
    {
        /// <summary>
        /// Text of the first entry in both lists; Load treats any entry that is not a VersionItem
        /// as this local file.
        /// </summary>
        private const string LocalFile = "Local file";

        private readonly IDialogPluginInterface m_Interface;
        private readonly ComboBox m_Version1;
        private readonly ComboBox m_Version2;
        private string m_FilePath;

        public MDiffDialog(IDialogPluginInterface pluginInterface, string filePath)
        {
            m_Interface = pluginInterface;
            Text = "Diff Dialog";
            ClientSize = new Size(460, 110);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            m_Version1 = new ComboBox { Location = new Point(90, 10), Width = 360, DropDownStyle = ComboBoxStyle.DropDownList };
            m_Version2 = new ComboBox { Location = new Point(90, 40), Width = 360, DropDownStyle = ComboBoxStyle.DropDownList };
            Button ok = new Button { Text = "Diff", Location = new Point(294, 74) };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(375, 74) };
            ok.Click += OnDiffClick;
            CancelButton = cancel;
            Controls.AddRange(new Control[]
            {
                new Label { Text = "Version 1:", Location = new Point(8, 13), AutoSize = true }, m_Version1,
                new Label { Text = "Version 2:", Location = new Point(8, 43), AutoSize = true }, m_Version2,
                ok, cancel
            });
            // Must come after the combo boxes are built, because the setter fills them.
            FilePath = filePath;
        }

        public IDialog DialogV1 { get; private set; }

        public IDialog DialogV2 { get; private set; }

        public string FilePath
        {
            get { return m_FilePath; }
            set
            {
                m_FilePath = value;
                m_Version1.Items.Clear();
                m_Version2.Items.Clear();
                m_Version1.Items.Add(LocalFile);
                m_Version2.Items.Add(LocalFile);
                // With no interface or an empty path, only the local-file entry is listed.
                if (m_Interface != null && !string.IsNullOrEmpty(value))
                {
                    foreach (FileVersionInfo info in m_Interface.GetFileHistory(value))
                    {
                        m_Version1.Items.Add(new VersionItem(info));
                        m_Version2.Items.Add(new VersionItem(info));
                    }
                }
                // By default version 1 is the first history entry returned (index 1) and version 2
                // is the local file; with no history both are the local file.
                m_Version1.SelectedIndex = m_Version1.Items.Count > 1 ? 1 : 0;
                m_Version2.SelectedIndex = 0;
            }
        }

        /// <summary>Forgets the dialogs of the last diff (the caller owns them now).</summary>
        public void Reset()
        {
            DialogV1 = null;
            DialogV2 = null;
        }

        private IDialog Load(object item)
        {
            VersionItem version = item as VersionItem;
            if (version == null)
                return m_Interface.CreateDialogInstanceFrom(m_FilePath, true);
            return m_Interface.CreateDialogInstanceFrom(m_FilePath, version.Info);
        }

        private void OnDiffClick(object sender, EventArgs e)
        {
            // Clearing first keeps a failed attempt from leaving the previous pair in place.
            Reset();
            DialogV1 = Load(m_Version1.SelectedItem);
            DialogV2 = Load(m_Version2.SelectedItem);
            if (DialogV1 == null || DialogV2 == null)
            {
                MessageBox.Show(this, "Couldn't load both versions of\n" + m_FilePath, "Error");
                // Destroys the one that did load, so no half pair is left behind.
                if (DialogV1 != null) m_Interface.DestroyDialogInstance(DialogV1);
                if (DialogV2 != null) m_Interface.DestroyDialogInstance(DialogV2);
                Reset();
                return;
            }
            // Reached only when both loaded; setting DialogResult closes the modal form with OK.
            DialogResult = DialogResult.OK;
        }

        private class VersionItem
        {
            public readonly FileVersionInfo Info;

            public VersionItem(FileVersionInfo info)
            {
                Info = info;
            }

            public override string ToString()
            {
                // With VersionNumber 3 and ChangelistId 120 the entry reads "#3 (change 120,
                // <submitter>): <description>".
                return "#" + Info.VersionNumber + " (change " + Info.ChangelistId + ", " + Info.SubmittedBy + "): " + Info.Description;
            }
        }
    }
}
