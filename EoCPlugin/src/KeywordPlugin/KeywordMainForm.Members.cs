/*
 * Builds the keyword editor form and handles its configuration, recent files and edit callbacks.
 * The constructor creates every collection, wires the node view's callbacks to this form and then
 * shows the first keyword. UpdateConfig turns the stored relative paths into full ones and reloads
 * the global and story nodes. Recent files move between a ten-entry list, a file in the program
 * folder and the menu drop-down. The text-change handlers write the control values into the
 * current keyword node only when m_Updating is false, then mark the content changed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using DortaLor;
using EoCPlugin;
using Path = System.IO.Path;

namespace KeywordPlugin
{
    /// <summary>
    /// Members of the keyword editor that its own files call: construction, configuration,
    /// recent files and the text-form callbacks.
    /// </summary>
    public partial class KeywordMainForm
    {
        /// <summary>
        /// Stored in the program folder, one path per line; LoadRecentFiles reads it and
        /// SaveRecentFiles rewrites it.
        /// </summary>
        private const string RecentFilesName = "KeywordEditorRecent.cfg";

        /// <summary>
        /// The collections are created before InitializeComponent and before any later call reads
        /// them. Config and recent files are loaded before the first dialog is created and shown at
        /// index 0.
        /// </summary>
        public unsafe KeywordMainForm(IKeywordManager manager)
        {
            m_KeywordManger = manager;
            m_TextForms = new List<KeywordTextForm>();
            m_PreloadedTextForms = new List<List<KeywordTextForm>>();
            m_LastUpdatedTextIndex = new List<int>();
            m_SpeakerNames = new List<MSpeakerList>();
            m_RecentFiles = new List<string>();
            m_Conditions = new List<string>();
            m_Actions = new List<string>();
            m_Functions = new Dictionary<string, string>();
            m_Config = new Config();
            InitializeComponent();
            // The node view is built here rather than in the designer: it is docked left at 220
            // pixels, and its drag, right-click and delete callbacks point at this form.
            m_DialogTextEditor = new KeywordNodeView { Dock = DockStyle.Left, Width = 220 };
            m_DialogTextEditor.NodeMoved = NodeMoved;
            m_DialogTextEditor.RootNodeRightClick = RootNodeRightClick;
            m_DialogTextEditor.NodeStopDrag = NodeStopDrag;
            m_DialogTextEditor.NodeDelete = NodeDelete;
            m_DialogTextEditor.AfterSelect += OnNodeViewAfterSelect;
            m_DialogTextEditor.AfterLabelEdit += OnNodeViewAfterLabelEdit;
            Controls.Add(m_DialogTextEditor);
            // With a null manager, no dialogs are reloaded and the function list is not filled,
            // but the form still opens.
            if (m_KeywordManger != null)
            {
                m_KeywordManger.ReloadDialogs();
                UpdateFunctions();
            }
            ConfigureScintillaActions(scGlobalActions);
            ConfigureScintillaConditions(scGlobalConditions);
            LoadConfig();
            LoadRecentFiles();
            m_Dialog = CreateDialog();
            DisplayDialog(0);
        }

        /// <summary>
        /// Paths in the config are kept relative to the program folder; the full forms are
        /// what the file dialogs and the export use. The global and story nodes are read from
        /// the configured files.
        /// </summary>
        private unsafe void UpdateConfig()
        {
            m_Config.m_FullDatapath = KeywordSettingsDialog.GetManagedPath(m_Config.m_Datapath);
            m_Config.m_FullGlobalDialog = KeywordSettingsDialog.GetManagedPath(m_Config.m_GlobalDialog);
            m_Config.m_FullStoryDialog = KeywordSettingsDialog.GetManagedPath(m_Config.m_StoryDialog);
            m_Config.m_FullSourcePath = KeywordSettingsDialog.GetManagedPath(m_Config.m_SourcePath);
            // ReloadDialog gets the current node and the new full path, and its result replaces
            // the field.
            m_GlobalDialog = ReloadDialog(m_GlobalDialog, m_Config.m_FullGlobalDialog);
            m_StoryDialog = ReloadDialog(m_StoryDialog, m_Config.m_FullStoryDialog);
        }

        private void LoadRecentFiles()
        {
            string path = Path.Combine(Application.StartupPath, RecentFilesName);
            // Clearing first makes a reload replace the list instead of appending to it.
            m_RecentFiles.Clear();
            // A missing file leaves the list empty.
            if (File.Exists(path))
            {
                foreach (string line in File.ReadAllLines(path))
                {
                    // Empty lines are skipped and only the first ten non-empty lines are kept. For
                    // example, a file with twelve paths keeps paths one to ten.
                    if (line.Length > 0 && m_RecentFiles.Count < 10)
                    {
                        m_RecentFiles.Add(line);
                    }
                }
            }
        }

        private void SaveRecentFiles()
        {
            // Overwrites the whole file with the current list; an I/O error from
            // File.WriteAllLines reaches the caller.
            File.WriteAllLines(Path.Combine(Application.StartupPath, RecentFilesName), m_RecentFiles);
        }

        /// <summary>The drop-down holds exactly m_RecentFiles, in order, as recent_Click expects.</summary>
        private void RefreshRecentFilesList()
        {
            tsmiRecentFiles.DropDownItems.Clear();
            foreach (string file in m_RecentFiles)
            {
                tsmiRecentFiles.DropDownItems.Add(new ToolStripMenuItem(file, null, recent_Click));
            }
        }

        /// <summary>Deletes the shown text at the given index, as its form's delete button does.</summary>
        private unsafe void DeleteKeywordText(int index)
        {
            // An out-of-range index does nothing. For example, index 3 with three shown forms is
            // ignored.
            if (index >= 0 && index < m_TextForms.Count)
            {
                // Hands the form's text pointer to the overload that the form's own delete button
                // calls.
                DeleteKeywordText(m_TextForms[index].GetKeywordText());
            }
        }

        /// <summary>
        /// Called by a text form after a cell edit or a deleted row. It marks the content changed
        /// and refreshes the tree labels of the selected node's texts.
        /// </summary>
        public void TextChanged(KeywordTextForm form)
        {
            ContentChanged();
            if (m_CurrentTVNode != null)
            {
                UpdateTreeTexts(m_CurrentTVNode, m_TextForms);
            }
        }

        public unsafe void AIPersonasChanged()
        {
            // m_Updating keeps programmatic filling of the controls from writing back into the
            // node or marking it changed; the handlers below use the same guard.
            if (!m_Updating && m_CurrentNode != null)
            {
                eoc.KeywordNode.SetAiPersonas(m_CurrentNode, txtAiPersonas.Personas.ToString());
                ContentChanged();
            }
        }

        private unsafe void OnTxtDisplayedKeywordTextChanged(object sender, EventArgs e)
        {
            if (!m_Updating && m_CurrentNode != null)
            {
                eoc.KeywordNode.SetDisplayedText(m_CurrentNode, txtDisplayedKeyword.Text);
                ContentChanged();
            }
        }

        private unsafe void OnScGlobalActionsTextChanged(object sender, EventArgs e)
        {
            if (!m_Updating && m_CurrentNode != null)
            {
                eoc.KeywordNode.SetActions(m_CurrentNode, scGlobalActions.Text);
                ContentChanged();
            }
        }

        private unsafe void OnScGlobalConditionsTextChanged(object sender, EventArgs e)
        {
            if (!m_Updating && m_CurrentNode != null)
            {
                eoc.KeywordNode.SetConditions(m_CurrentNode, scGlobalConditions.Text);
                ContentChanged();
            }
        }

        private void OnTsmiSaveAsClick(object sender, EventArgs e)
        {
            // Choosing a file sets it as the load file, adds it to the recent files and then runs
            // the normal save. Cancelling leaves m_LoadFile unchanged.
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Title = "Save Dialog";
            saveFileDialog.InitialDirectory = m_Config.m_FullDatapath;
            saveFileDialog.Filter = "Dialog files (*.lsx)|*.lsx|All files (*.*)|*.*";
            if (saveFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                m_LoadFile = saveFileDialog.FileName;
                AddRecentFile(m_LoadFile);
                OnTsmiSaveClick(sender, e);
            }
        }
    }
}
