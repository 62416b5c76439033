/*
 * Hosts the translated string key editor: a DockPanel with a solution panel docked on the left,
 * one document panel per opened file, and a File menu whose commands act on the current panel.
 * m_Panels maps each file path to its panel so that a file opens only once.
 * CreateTranslatedStringKeyPanel reuses or creates the panel, shows it and makes it current, and
 * closing a panel removes its entry. The solution panel is constructed with this form.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace DortaLor
{
    /// <summary>
    /// The translated string key editor: the key files of the module on the left, one docked
    /// panel per opened file.
    /// </summary>
    public class TranslatedStringKeyEditorForm : Form
    {
        private DockPanel m_DockPanel;
        private TranslatedStringKeySolutionPanel m_SolutionPanel;
        private TranslatedStringKeyPanel m_CurrentPanel;
        /// <summary>
        /// Keys compare case-insensitively, so Keys.xml and keys.xml share one panel.
        /// </summary>
        private readonly Dictionary<string, TranslatedStringKeyPanel> m_Panels = new Dictionary<string, TranslatedStringKeyPanel>(StringComparer.OrdinalIgnoreCase);

        public TranslatedStringKeyEditorForm()
        {
            Text = "Translated string keys";
            ClientSize = new Size(1000, 600);
            IsMdiContainer = true;

            m_DockPanel = new DockPanel();
            m_DockPanel.Dock = DockStyle.Fill;
            m_DockPanel.Theme = new VS2015LightTheme();
            Controls.Add(m_DockPanel);

            m_SolutionPanel = new TranslatedStringKeySolutionPanel(this);
            m_SolutionPanel.Show(m_DockPanel, DockState.DockLeft);

            // File: save, import rows from a CSV file and reload the current key file.
            MenuStrip menu = new MenuStrip();
            ToolStripMenuItem file = new ToolStripMenuItem("File");
            // Save and Reload do nothing when no panel is current.
            file.DropDownItems.Add("Save", null, (sender, e) => { if (m_CurrentPanel != null) m_CurrentPanel.SaveFile(); });
            file.DropDownItems.Add("Import CSV...", null, OnImportCSV);
            file.DropDownItems.Add("Reload", null, (sender, e) => { if (m_CurrentPanel != null) m_CurrentPanel.ReloadFile(); });
            menu.Items.Add(file);
            MainMenuStrip = menu;
            // The menu is added after the DockPanel, so WinForms docks it first and the Fill panel
            // takes the space below it.
            Controls.Add(menu);
        }

        private void OnImportCSV(object sender, EventArgs e)
        {
            // Import needs a target panel; without one, no dialog opens.
            if (m_CurrentPanel == null)
                return;
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = "CSV files (*.csv)|*.csv";
                // Cancelling leaves the panel untouched, and the using block disposes the dialog
                // either way.
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    m_CurrentPanel.ImportFromCSV(dialog.FileName);
            }
        }

        /// <summary>
        /// The open key file panels.
        /// </summary>
        public IEnumerable<TranslatedStringKeyPanel> Panels
        {
            get { return m_Panels.Values; }
        }

        public TranslatedStringKeyPanel CurrentPanel
        {
            get { return m_CurrentPanel; }
        }

        public void SetCurrentPanel(TranslatedStringKeyPanel panel)
        {
            // Only records the panel; nothing is shown or activated.
            m_CurrentPanel = panel;
        }

        public void RemoveSolutionView()
        {
            // Only clears the reference; the panel itself is left as it is.
            m_SolutionPanel = null;
        }

        /// <summary>
        /// Opens the key file in a panel, or brings its panel forward when it is open.
        /// </summary>
        public TranslatedStringKeyPanel CreateTranslatedStringKeyPanel(string file)
        {
            TranslatedStringKeyPanel panel;
            // A disposed panel stored under the same key counts as absent and is replaced.
            if (!m_Panels.TryGetValue(file, out panel) || panel.IsDisposed)
            {
                panel = new TranslatedStringKeyPanel(this);
                // The file is loaded before the panel is first shown.
                panel.LoadFile(file);
                // The handler captures the file key, so closing the panel drops its entry and the
                // next open builds a new panel.
                panel.FormClosed += (sender, e) => m_Panels.Remove(file);
                m_Panels[file] = panel;
            }
            // Calling Show on a panel that is already open brings it to the front.
            panel.Show(m_DockPanel, DockState.Document);
            m_CurrentPanel = panel;
            return panel;
        }

        /// <summary>
        /// Opens the file and selects the row of the key.
        /// </summary>
        public void CreateTranslatedStringKeyPanel(string file, string key)
        {
            TranslatedStringKeyPanel panel = CreateTranslatedStringKeyPanel(file);
            System.Data.DataTable table = panel.GetTable();
            if (table == null)
                return;
            for (int i = 0; i < table.Rows.Count; ++i)
            {
                // Compares the first column as a string, ordinally and case-sensitively.
                // Non-string cells never match a non-null key, only the first matching row is
                // selected, and with no table the file stays open with no row selected.
                if (table.Rows[i][0] as string == key)
                {
                    panel.SelectRow(i);
                    break;
                }
            }
        }
    }
}
