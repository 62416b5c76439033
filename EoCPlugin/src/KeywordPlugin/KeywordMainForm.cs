/*
 * Holds the code behind the keyword editor form, which owns three native keyword dialogs: the one
 * being edited, a global one and a story one. UI handlers write straight into those native structs
 * and then call ContentChanged, which registers one KeywordSaveTask with the SaveService, so a
 * non-null m_SaveTask is the form's only "unsaved changes" flag and AskForSave relies on it.
 * Settings come from a plain "key value" text file next to the executable and are written back in
 * the same format. UpdateFunctions fills the condition and action name lists and definitions, and
 * the Scintilla setup and status-bar tooltips use them, so it must run before
 * ConfigureScintillaConditions or ConfigureScintillaActions. Read-only mode switches the preloaded
 * text forms, the node view and the form's controls together.
 */
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Collections.Generic;
using System;
using System.Runtime.CompilerServices;
using System.IO;
using Path = System.IO.Path;
using EGender = ls.EGender;
using ScintillaNET;
using GameObjects;
using eoc;
using DortaLor;
using AlnoTix;
using EoCPlugin;

namespace KeywordPlugin
{
    public partial class KeywordMainForm : Form, IKeywordTextListener
    {
        /// <summary>
        /// Native dialog being edited. The form owns it: ReleaseResources destroys it and frees it
        /// through the game memory manager, and Save, the node moves and the dialog-level
        /// checkboxes all work on this pointer.
        /// </summary>
        private unsafe KeywordDialog* m_Dialog;
        /// <summary>
        /// Target of the global import and export handlers. It is freed in ReleaseResources in the
        /// same way as m_Dialog.
        /// </summary>
        private unsafe KeywordDialog* m_GlobalDialog;
        /// <summary>
        /// Target of the story import and export handlers. It is freed in ReleaseResources in the
        /// same way as m_Dialog.
        /// </summary>
        private unsafe KeywordDialog* m_StoryDialog;
        /// <summary>
        /// Node that the Show at Start, Last Keyword and Owner handlers write into. Each of those
        /// handlers does nothing while it is null, and ReleaseResources does not free it
        /// separately.
        /// </summary>
        private unsafe KeywordNode* m_CurrentNode;
        /// <summary>
        /// Text forms that Show All and Hide All iterate.
        /// </summary>
        private List<KeywordTextForm> m_TextForms;
        private Config m_Config;
        private List<MSpeakerList> m_SpeakerNames;
        /// <summary>
        /// Non-null means there are unsaved changes. ContentChanged creates it and RemoveSaveTask
        /// clears it. After a Yes in AskForSave, the task going back to null is what counts as a
        /// successful save.
        /// </summary>
        private KeywordSaveTask m_SaveTask;
        /// <summary>
        /// Set while the form changes controls itself, as in SetOwnerNames. The change handlers
        /// check it so that those changes are not written back into the node and do not mark the
        /// content changed.
        /// </summary>
        private bool m_Updating;
        /// <summary>
        /// Path of the open file. When it is null or empty, Save falls through to Save As. It is
        /// also passed to the search dialog and closed through FileAccess when changes are
        /// discarded.
        /// </summary>
        private string m_LoadFile;
        private int m_DragIndex;
        /// <summary>
        /// Most recent file first, at most 10 entries. Positions must match the Recent Files
        /// drop-down items, because recent_Click maps the clicked item's index straight into this
        /// list.
        /// </summary>
        private List<string> m_RecentFiles;
        /// <summary>
        /// Condition names from UpdateFunctions. They feed keyword set 1 and the autocomplete list
        /// of the conditions box.
        /// </summary>
        private List<string> m_Conditions;
        /// <summary>
        /// Action names from UpdateFunctions. They feed keyword set 2 and the autocomplete list of
        /// the actions box.
        /// </summary>
        private List<string> m_Actions;
        /// <summary>
        /// Maps a function name to its full definition line, which GetTooltip shows in the status
        /// bar.
        /// </summary>
        private Dictionary<string, string> m_Functions;
        private IKeywordManager m_KeywordManger;
        private KeywordNodeView m_DialogTextEditor;
        private bool m_Preloaded;
        /// <summary>
        /// One list of text forms per top-level node, in the same order as the dialog's nodes.
        /// NodeMoved reorders it together with the native nodes, the search dialog receives it, and
        /// the read-only switches walk it.
        /// </summary>
        private List<List<KeywordTextForm>> m_PreloadedTextForms;
        private List<int> m_LastUpdatedTextIndex;
        private unsafe KeywordNode* m_LastUpdatedNode;
        private System.Windows.Forms.TreeNode m_CurrentTVNode;
        /// <summary>
        /// Set only by EnableReadOnly and DisableReadOnly.
        /// </summary>
        private bool m_ReadOnly;

        /// <summary>
        /// Marks the content changed and then refreshes the texts, passing null to UpdateTexts
        /// where NodeStopDrag passes a list of indices.
        /// </summary>
        public void NotifyNewContent()
        {
            ContentChanged();
            UpdateTexts(null);
        }

        /// <summary>
        /// Only the first change after a save or discard creates a task, so later calls do nothing
        /// and the SaveService holds at most one task from this form. If the service is missing,
        /// the task still exists and the unsaved-changes prompt still appears.
        /// </summary>
        public virtual void ContentChanged()
        {
            if (m_SaveTask == null)
            {
                m_SaveTask = new KeywordSaveTask(this);
                var saveMgr = (SaveService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(SaveService));
                saveMgr?.AddSaveTask(m_SaveTask);
            }
        }

        /// <summary>
        /// Rebuilds the owner combo with "Default" at index 0 and the names numbered from 1, so
        /// combo index = owner + 1. For names [A, B] the items are "Default", "1 - A", "2 - B",
        /// because i is incremented before each item is formatted. The previous selection is
        /// restored under m_Updating, so the restore does not write Owner back. That previous index
        /// must still exist in the new list: setting SelectedIndex past the end throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public void SetOwnerNames(List<MSpeakerList> names)
        {
            m_Updating = true;
            var selected = cbbOwner.SelectedIndex;
            cbbOwner.Items.Clear();
            cbbOwner.Items.Add("Default");
            for (var i = 0; i < names.Count;)
            {
                i++;
                cbbOwner.Items.Add(string.Format("{0} - {1}", i, names[i - 1]));
            }
            cbbOwner.SelectedIndex = selected;
            m_Updating = false;
        }

        /// <summary>
        /// Returns the raw pointer. The form keeps ownership and frees it when disposed.
        /// </summary>
        public unsafe KeywordDialog* GetDialog()
        {
            return m_Dialog;
        }

        public Scintilla GetGlobalActionsBox()
        {
            return scGlobalActions;
        }

        public Scintilla GetGlobalConditionsBox()
        {
            return scGlobalConditions;
        }

        /// <summary>
        /// Called from Dispose(true) in the designer part. Each dialog is destroyed before its
        /// memory is handed back to the game memory manager, and null pointers are skipped.
        /// </summary>
        private unsafe void ReleaseResources()
        {
            if (components != null)
            {
                components.Dispose();
            }
            if (this.m_Dialog != null)
            {
                this.m_Dialog->Destroy();
                GameMemoryManager.Instance.GetMemoryManager().Free(this.m_Dialog);
            }
            if (this.m_GlobalDialog != null)
            {
                this.m_GlobalDialog->Destroy();
                GameMemoryManager.Instance.GetMemoryManager().Free(this.m_GlobalDialog);
            }
            if (this.m_StoryDialog != null)
            {
                this.m_StoryDialog->Destroy();
                GameMemoryManager.Instance.GetMemoryManager().Free(this.m_StoryDialog);
            }
        }

        /// <summary>
        /// Shared Scintilla setup. It clears the autocomplete state, adds the three block keywords
        /// to the list and to keyword set 0 in blue, and hooks the mouse, key and character
        /// handlers that drive tooltips and autocomplete. Each call adds those handlers again, so
        /// calling it twice on one box makes every event fire twice.
        /// </summary>
        private void ConfigurateScintillaBasic(Scintilla scintilla, ScintillaLexer lexer)
        {
            scintilla.AutoComplete.DropRestOfWord = true;
            scintilla.AutoComplete.IsCaseSensitive = false;
            scintilla.AutoComplete.ListString = "";
            scintilla.AutoComplete.FillUpCharacters = "";
            scintilla.AutoComplete.List.Clear();
            scintilla.MouseClick += OnScMouseClick;
            scintilla.KeyUp += OnScKeyUp;
            scintilla.CharAdded += OnScCharAdded;
            scintilla.AutoComplete.List.AddRange(new string[3]
            {
                "ACTION",
                "CONDITION",
                "CHECK"
            });
            lexer.SetKeywords(0u, "ACTION CONDITION CHECK");
            Color foreColor = Color.Blue;
            lexer.GetKeywordStyle(0u).ForeColor = foreColor;
        }

        /// <summary>
        /// Adds the condition names as keyword set 1 in dark red, then sorts the whole autocomplete
        /// list so the three block keywords are mixed in alphabetically. If m_Conditions is still
        /// empty, only the block keywords are offered.
        /// </summary>
        private void ConfigureScintillaConditions(Scintilla scintilla)
        {
            ScintillaLexer lexer = new ScintillaLexer(scintilla);
            ConfigurateScintillaBasic(scintilla, lexer);
            scintilla.AutoComplete.List.AddRange(m_Conditions.ToArray());
            lexer.SetKeywords(1u, m_Conditions);
            Color foreColor = Color.DarkRed;
            lexer.GetKeywordStyle(1u).ForeColor = foreColor;
            scintilla.AutoComplete.List.Sort();
        }

        /// <summary>
        /// Same as the conditions setup, but with the action names as keyword set 2 in green.
        /// </summary>
        private void ConfigureScintillaActions(Scintilla scintilla)
        {
            ScintillaLexer lexer = new ScintillaLexer(scintilla);
            ConfigurateScintillaBasic(scintilla, lexer);
            scintilla.AutoComplete.List.AddRange(m_Actions.ToArray());
            lexer.SetKeywords(2u, m_Actions);
            Color foreColor = Color.Green;
            lexer.GetKeywordStyle(2u).ForeColor = foreColor;
            scintilla.AutoComplete.List.Sort();
        }

        /// <summary>
        /// Returns the full definition of the function named on the caret's line, or an empty
        /// string when the name is not a known condition or action. CHECK lines always give an
        /// empty string, because UpdateFunctions never stores them.
        /// </summary>
        private string GetTooltip(Scintilla scintilla)
        {
            int currentLine;
            string lineText = scintilla.GetCurrentLine(out currentLine);
            string Separators = "() ,\t\r\n";
            // This takes the word after the first separator. Example: "CONDITION IsFoo(x)" gives
            // keyStart = 10, keyEnd = 15, key "IsFoo". With no separator, IndexOfAny returns -1, so keyStart
            // is 0 and the whole line is used.
            int keyStart = lineText.IndexOfAny(Separators.ToCharArray()) + 1;
            int keyEnd = lineText.IndexOfAny(Separators.ToCharArray(), keyStart);
            // With no second separator, keyEnd is -1 and the rest of the line from keyStart becomes the
            // key.
            string key = ((keyEnd <= 0) ? lineText.Substring(keyStart) : lineText.Substring(keyStart, keyEnd - keyStart));
            if (m_Functions.ContainsKey(key))
            {
                return m_Functions[key];
            }
            return "";
        }

        /// <summary>
        /// Returns true when the caller may go on to close or replace the dialog, and false to
        /// stop. With no pending task it closes the loaded file through FileAccess and returns
        /// true. Yes saves and returns true only if the save cleared the task. Cancel returns
        /// false. No drops the task and returns true.
        /// </summary>
        private bool AskForSave()
        {
            if (m_SaveTask == null)
            {
                if (!string.IsNullOrEmpty(m_LoadFile))
                {
                    AlnoTix.FileAccess.Instance.CloseFile(m_LoadFile);
                }
                return true;
            }
            string message = "There are unsaved changes. Do you want to save them?";
            string caption = "Save Changes?";
            DialogResult dialogResult = MessageBox.Show(message, caption, MessageBoxButtons.YesNoCancel);
            if (dialogResult == DialogResult.Yes)
            {
                OnTsmiSaveClick(this, null);
                return m_SaveTask == null;
            }
            if (dialogResult == DialogResult.Cancel)
            {
                return false;
            }
            RemoveSaveTask();
            return true;
        }

        /// <summary>
        /// Unregisters the task from the SaveService if the service exists, then clears the field
        /// so the form counts as unchanged.
        /// </summary>
        private void RemoveSaveTask()
        {
            var saveService = (SaveService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(SaveService));
            saveService?.RemoveSaveTask(m_SaveTask);
            m_SaveTask = null;
        }

        /// <summary>
        /// Defaults are set first, so any key missing from the file keeps its default, and a
        /// missing file is created from those defaults. Each value is taken by skipping the key and
        /// one space: "datapath Story/Keywords/" gives Substring(9) = "Story/Keywords/".
        /// Convert.ToBoolean accepts only "True" or "False" (any case), and any other text throws
        /// FormatException. UpdateConfig runs in both cases.
        /// </summary>
        private void LoadConfig()
        {
            m_Config.m_Datapath = "Story/Keywords/";
            m_Config.m_GlobalDialog = m_Config.m_Datapath + "GenericKeyWords.lsx";
            m_Config.m_StoryDialog = m_Config.m_Datapath + "StoryKeyWords.lsx";
            m_Config.m_SourcePath = "Story/";
            m_Config.m_DefaultCollapsedNodes = true;
            string configPath = Path.Combine(Application.StartupPath, "KeywordEditor.cfg");
            if (!File.Exists(configPath))
            {
                SaveConfig();
            }
            else
            {
                StreamReader streamReader = new StreamReader(configPath);
                string line;
                while ((line = streamReader.ReadLine()) != null)
                {
                    if (line.StartsWith("datapath"))
                    {
                        m_Config.m_Datapath = line.Substring(9);
                        continue;
                    }
                    if (line.StartsWith("global"))
                    {
                        m_Config.m_GlobalDialog = line.Substring(7);
                        continue;
                    }
                    if (line.StartsWith("story"))
                    {
                        m_Config.m_StoryDialog = line.Substring(6);
                        continue;
                    }
                    if (line.StartsWith("source"))
                    {
                        m_Config.m_SourcePath = line.Substring(7);
                        continue;
                    }
                    if (line.StartsWith("collapseNodes"))
                    {
                        m_Config.m_DefaultCollapsedNodes = Convert.ToBoolean(line.Substring(14));
                        continue;
                    }
                    if (line.StartsWith("preloadNodes"))
                    {
                        m_Config.m_DefaultCollapsedNodes = Convert.ToBoolean(line.Substring(13));
                    }
                }
                streamReader.Close();
            }
            UpdateConfig();
        }

        /// <summary>
        /// Handler for the generated Recent Files items. The clicked item's position in the
        /// drop-down is used as the index into m_RecentFiles, and senders that are not menu items
        /// or not found in the drop-down are ignored.
        /// </summary>
        private void recent_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem toolStripMenuItem = sender as ToolStripMenuItem;
            if (toolStripMenuItem == null)
            {
                return;
            }
            int index = tsmiRecentFiles.DropDownItems.IndexOf(toolStripMenuItem);
            if (index < 0)
            {
                return;
            }
            string fileName = m_RecentFiles[index];
            DoOpenFile(fileName);
        }

        /// <summary>
        /// Moves an existing entry to the front instead of duplicating it, then trims to 10. With
        /// 10 entries and a new file, the count reaches 11 and the oldest entry, now at index 10,
        /// is removed.
        /// </summary>
        private void AddRecentFile(string fileName)
        {
            int index = m_RecentFiles.IndexOf(fileName);
            if (index >= 0)
            {
                m_RecentFiles.RemoveAt(index);
            }
            m_RecentFiles.Insert(0, fileName);
            if (m_RecentFiles.Count > 10)
            {
                m_RecentFiles.RemoveAt(10);
            }
        }

        /// <summary>
        /// Writes the same "key value" lines that LoadConfig parses. The bool is written as "True"
        /// or "False", which Convert.ToBoolean reads back. The m_Full* fields are not written.
        /// </summary>
        private void SaveConfig()
        {
            StreamWriter streamWriter = new StreamWriter(Path.Combine(Application.StartupPath, "KeywordEditor.cfg"));
            streamWriter.WriteLine("datapath " + m_Config.m_Datapath);
            streamWriter.WriteLine("global " + m_Config.m_GlobalDialog);
            streamWriter.WriteLine("story " + m_Config.m_StoryDialog);
            streamWriter.WriteLine("source " + m_Config.m_SourcePath);
            streamWriter.WriteLine("collapseNodes " + m_Config.m_DefaultCollapsedNodes);
            streamWriter.Close();
        }

        /// <summary>
        /// Builds the condition and action lists from the keyword manager's definitions. The name
        /// is taken the same way as in GetTooltip, so "ACTION Foo(a,b)" gives "Foo". CHECK lines
        /// and lines starting with neither keyword are skipped. Dictionary.Add throws
        /// ArgumentException on a name already present, so a repeated name or a second call fails.
        /// </summary>
        private unsafe void UpdateFunctions()
        {
            sbyte** definitions = m_KeywordManger.GetDefinitions();
            // The definitions array is a list of C strings that ends with a null entry. The
            // pointer is advanced before each read, and new string(sbyte*) converts each entry
            // with the system's default code page.
            for (sbyte* val = *definitions; val != null; val = *(++definitions))
            {
                string definition = new string(val);
                if (!definition.StartsWith("CHECK"))
                {
                    string Separators = "() ,\t\r\n";
                    int nameStart = definition.IndexOfAny(Separators.ToCharArray()) + 1;
                    int nameEnd = definition.IndexOfAny(Separators.ToCharArray(), nameStart);
                    string name = ((nameEnd <= 0) ? definition.Substring(nameStart) : definition.Substring(nameStart, nameEnd - nameStart));
                    if (definition.StartsWith("CONDITION"))
                    {
                        m_Conditions.Add(name);
                        m_Functions.Add(name, definition);
                    }
                    else if (definition.StartsWith("ACTION"))
                    {
                        m_Actions.Add(name);
                        m_Functions.Add(name, definition);
                    }
                }
            }
        }

        /// <summary>
        /// Turns a drag from oldIndex to newIndex into single-step moves. A text (child) moves
        /// through MoveDown or MoveUp once per step. A node (parent) moves in the native dialog
        /// once per step, and then its preloaded text-form list is moved so both stay in the same
        /// order. Moving from 2 to 5 gives three MoveNodeDown calls. A zero delta returns without
        /// any change.
        /// </summary>
        private unsafe void NodeMoved(TreeNode node, int oldIndex, int newIndex)
        {
            if (node is KeywordNodeView.KeywordTreeNodeChild child)
            {
                int steps = newIndex - oldIndex;
                if (steps > 0)
                {
                    while (steps > 0)
                    {
                        MoveDown(child.GetTextForm());
                        steps--;
                    }
                    return;
                }
                if (steps >= 0)
                {
                    return;
                }
                int stepsUp = -steps;
                while (stepsUp > 0)
                {
                    MoveUp(child.GetTextForm());
                    stepsUp--;
                }
            }
            else
            {
                if (!(node is KeywordNodeView.KeywordTreeNodeParent parent))
                {
                    return;
                }
                int steps = newIndex - oldIndex;
                List<KeywordTextForm> value;
                if (steps > 0)
                {
                    while (steps > 0)
                    {
                        KeywordDialogExtension.MoveNodeDown(m_Dialog, parent.GetKeywordNode());
                        steps--;
                    }
                    // Removing before inserting shifts later items left, so inserting at newIndex
                    // leaves the list at its final position. For [A,B,C,D] moved from 1 to 3:
                    // removing gives [A,C,D], and inserting gives [A,C,D,B].
                    List<KeywordTextForm> list = m_PreloadedTextForms[oldIndex];
                    m_PreloadedTextForms.RemoveAt(oldIndex);
                    m_PreloadedTextForms.Insert(newIndex, list);
                    return;
                }
                if (steps >= 0)
                {
                    return;
                }
                int stepsUp = -steps;
                while (stepsUp > 0)
                {
                    KeywordDialogExtension.MoveNodeUp(m_Dialog, parent.GetKeywordNode());
                    stepsUp--;
                }
                value = m_PreloadedTextForms[oldIndex];
                m_PreloadedTextForms.RemoveAt(oldIndex);
                m_PreloadedTextForms.Insert(newIndex, value);
            }
        }

        /// <summary>
        /// ContextMenuStrip.Show(control, point) expects coordinates relative to the control, so
        /// the screen cursor position is converted into the tree view's client space first.
        /// </summary>
        private void RootNodeRightClick(TreeNode node)
        {
            Point onScreen = Cursor.Position;
            var onControl = node.TreeView.PointToClient(onScreen);
            cmsRightClick.Show(node.TreeView, onControl);
        }

        /// <summary>
        /// Only a dropped text triggers a refresh, and only of the text at its new index. Parent
        /// nodes are ignored here.
        /// </summary>
        private void NodeStopDrag(System.Windows.Forms.TreeNode node)
        {
            if (node is KeywordNodeView.KeywordTreeNodeChild)
            {
                List<int> updateIndices = new List<int>();
                updateIndices.Add(node.Index);
                UpdateTexts(updateIndices);
            }
        }

        /// <summary>
        /// Deletes the keyword text at index 0 and then runs the node delete handler with no sender
        /// or event arguments.
        /// </summary>
        private unsafe void NodeDelete()
        {
            DeleteKeywordText(0);
            OnTsmiDeleteClick(null, null);
        }

        /// <summary>
        /// Switches every preloaded text form, the node view and the form's own controls together,
        /// so no editor is left writable. m_TextForms is not walked here.
        /// </summary>
        private void EnableReadOnly()
        {
            m_ReadOnly = true;
            foreach (var list in m_PreloadedTextForms)
            {
                foreach (var textForm in list)
                {
                    textForm.EnableReadOnly();
                }
            }
            m_DialogTextEditor.EnableReadOnly();
            SetUIReadOnly(true);
        }

        private void DisableReadOnly()
        {
            m_ReadOnly = false;
            foreach (var list in m_PreloadedTextForms)
            {
                foreach (var textForm in list)
                {
                    textForm.DisableReadOnly();
                }
            }
            m_DialogTextEditor.DisableReadOnly();
            SetUIReadOnly(false);
        }

        /// <summary>
        /// Disables the controls and menu items that change the dialog. Save is disabled, but Save
        /// As, Open, New, Find and Settings are not touched.
        /// </summary>
        private void SetUIReadOnly(bool @readonly)
        {
            this.txtNewNode.Enabled = (!@readonly);
            this.btnAddNode.Enabled = (!@readonly);
            this.btnAddText.Enabled = (!@readonly);
            this.cbShowAtStart.Enabled = (!@readonly);
            this.txtDisplayedKeyword.Enabled = (!@readonly);
            this.scGlobalConditions.Enabled = (!@readonly);
            this.scGlobalActions.Enabled = (!@readonly);
            this.cbLastKeyword.Enabled = (!@readonly);
            this.cbbOwner.Enabled = (!@readonly);
            this.chkAutoImport.Enabled = (!@readonly);
            this.tsmiSave.Enabled = (!@readonly);
            this.tsmiImportNodes.Enabled = (!@readonly);
            this.tsmiImportStoryNodes.Enabled = (!@readonly);
            this.tsmiImportGlobalNodes.Enabled = (!@readonly);
            this.cmsiDelete.Enabled = (!@readonly);
            this.cmsiRename.Enabled = (!@readonly);
            this.tsmiExportAsGlobalNode.Enabled = (!@readonly);
            this.cmsiExportAsGlobalNode.Enabled = (!@readonly);
            this.cmsiExportAsStoryNode.Enabled = (!@readonly);
            this.tsmiExportAsStoryNode.Enabled = (!@readonly);
            this.cmsiExport.Enabled = (!@readonly);
            this.tsmiExportNode.Enabled = (!@readonly);
            this.btnEditVisualActions.Enabled = (!@readonly);
            this.btnEditVisualConditions.Enabled = (!@readonly);
            this.cbVoice.Enabled = (!@readonly);
            this.txtAiPersonas.Enabled = (!@readonly);
        }

        /// <summary>
        /// Commits cells still in edit mode so their text reaches the data. Only text forms that
        /// are direct children of the node panel are checked.
        /// </summary>
        private void SaveEditingTexts()
        {
            foreach (Control control in pnlNodeView.Controls)
            {
                if (control is KeywordTextForm keywordTextForm && keywordTextForm.IsCurrentCellInEditMode)
                {
                    keywordTextForm.SaveTexts();
                }
            }
        }

        /// <summary>
        /// Dropping the reference makes the next Find create a new dialog instead of reusing a
        /// disposed one.
        /// </summary>
        private void SearchDialogFormClosed(object sender, FormClosedEventArgs e)
        {
            m_SearchDialog = null;
        }

        /// <summary>
        /// Enter in the new-node box acts like the Add button. A null EventArgs is passed.
        /// </summary>
        private void OnTxtNewNodeKeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                OnBtnAddNodeClick(sender, null);
            }
        }

        /// <summary>
        /// Also run by KeywordSaveTask.Execute, with the task as sender. With no file path yet,
        /// saving becomes Save As.
        /// </summary>
        private unsafe void OnTsmiSaveClick(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(m_LoadFile))
            {
                OnTsmiSaveAsClick(sender, e);
            }
            else
            {
                Save(m_Dialog, m_LoadFile);
            }
        }

        /// <summary>
        /// FilterIndex is 1-based, so the dialog starts on the .lsx filter. The initial folder is
        /// the full data path from the config.
        /// </summary>
        private void OnTsmiOpenClick(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Title = "Open Dialog";
            openFileDialog.InitialDirectory = m_Config.m_FullDatapath;
            openFileDialog.Filter = "Dialog files (*.lsx)|*.lsx|Dialog template (*.template)|*.template|All files (*.*)|*.*";
            openFileDialog.FilterIndex = 1;
            if (openFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                string fileName = openFileDialog.FileName;
                DoOpenFile(fileName);
            }
        }

        /// <summary>
        /// Shows the definition of the function on the clicked line in the status bar.
        /// </summary>
        private void OnScMouseClick(object sender, MouseEventArgs e)
        {
            tsStatusLabel.Text = GetTooltip((Scintilla)sender);
        }

        /// <summary>
        /// Same tooltip refresh as on click, so moving the caret with the keyboard updates it too.
        /// </summary>
        private void OnScKeyUp(object sender, KeyEventArgs e)
        {
            tsStatusLabel.Text = GetTooltip((Scintilla)sender);
        }

        /// <summary>
        /// A cancelled save prompt cancels the close. Recent files are stored only when the user
        /// closes the form and the prompt allowed it. The search dialog is closed in every case,
        /// including when the form's close was cancelled.
        /// </summary>
        private void OnKeywordMainFormFormClosing(object sender, FormClosingEventArgs e)
        {
            if (!AskForSave())
            {
                e.Cancel = true;
            }
            else if (e.CloseReason == CloseReason.UserClosing)
            {
                SaveRecentFiles();
            }
            if (m_SearchDialog != null && !m_SearchDialog.IsDisposed)
            {
                m_SearchDialog.Close();
            }
        }

        /// <summary>
        /// Works on m_TextForms only, not on the preloaded lists.
        /// </summary>
        private void OnBtnHideAllClick(object sender, EventArgs e)
        {
            int count = m_TextForms.Count;
            for (int i = 0; i < count; i++)
            {
                m_TextForms[i].HideOptions();
            }
        }

        /// <summary>
        /// The dialog receives the same Config object. Only an accepted dialog leads to the file
        /// being rewritten and UpdateConfig running.
        /// </summary>
        private void OnTsmiSettingsClick(object sender, EventArgs e)
        {
            KeywordSettingsDialog settingsDialog = new KeywordSettingsDialog(m_Config);
            settingsDialog.ShowDialog(this);
            if (!settingsDialog.Canceled())
            {
                SaveConfig();
                UpdateConfig();
            }
        }

        /// <summary>
        /// Imports into the global dialog, passing false as ImportNodes' second argument.
        /// </summary>
        private unsafe void OnTsmiImportGlobalNodesClick(object sender, EventArgs e)
        {
            ImportNodes(m_GlobalDialog, false);
        }

        /// <summary>
        /// Exports into the global dialog and its file at the config's full global path.
        /// </summary>
        private unsafe void OnTsmiExportAsGlobalNodeClick(object sender, EventArgs e)
        {
            ExportNode(m_GlobalDialog, m_Config.m_FullGlobalDialog);
        }

        /// <summary>
        /// Imports into the story dialog, passing false as ImportNodes' second argument.
        /// </summary>
        private unsafe void OnTsmiImportStoryNodesClick(object sender, EventArgs e)
        {
            ImportNodes(m_StoryDialog, false);
        }

        /// <summary>
        /// Exports into the story dialog and its file at the config's full story path.
        /// </summary>
        private unsafe void OnTsmiExportAsStoryNodeClick(object sender, EventArgs e)
        {
            ExportNode(m_StoryDialog, m_Config.m_FullStoryDialog);
        }

        /// <summary>
        /// Hooked to Click, not CheckedChanged, so when the form sets Checked itself the node is
        /// not written; m_Updating guards the rest.
        /// </summary>
        private unsafe void OnCbShowAtStartClick(object sender, EventArgs e)
        {
            if (!m_Updating && m_CurrentNode != null)
            {
                m_CurrentNode->ShowAtStart = cbShowAtStart.Checked;
                ContentChanged();
            }
        }

        /// <summary>
        /// Hooked to Click for the same reason as Show at Start: only user clicks write
        /// IsLastKeyword.
        /// </summary>
        private unsafe void OnCbLastKeywordClick(object sender, EventArgs e)
        {
            if (!m_Updating && m_CurrentNode != null)
            {
                m_CurrentNode->IsLastKeyword = cbLastKeyword.Checked;
                ContentChanged();
            }
        }

        /// <summary>
        /// Autocomplete opens only after a letter or digit, so spaces, brackets and commas do not
        /// pop it up.
        /// </summary>
        private void OnScCharAdded(object sender, CharAddedEventArgs e)
        {
            if (char.IsLetterOrDigit((char)(sbyte)e.Ch))
            {
                ((Scintilla)sender).AutoComplete.Show();
            }
        }

        /// <summary>
        /// Combo index 0 ("Default") stores -1, and index 1 ("1 - first name") stores 0, which
        /// matches the numbering built in SetOwnerNames.
        /// </summary>
        private unsafe void OnCbOwnerSelectedIndexChanged(object sender, EventArgs e)
        {
            if (!m_Updating && m_CurrentNode != null)
            {
                m_CurrentNode->Owner = cbbOwner.SelectedIndex - 1;
                ContentChanged();
            }
        }

        /// <summary>
        /// Uses Click, so only the user toggling the box writes AutoImport. It needs a loaded
        /// dialog.
        /// </summary>
        private unsafe void OnChkAutoImportClick(object sender, EventArgs e)
        {
            if (m_Dialog != null && !m_Updating)
            {
                m_Dialog->AutoImport = chkAutoImport.Checked;
                ContentChanged();
            }
        }

        /// <summary>
        /// Forces the node panel to lay out its children again after a resize.
        /// </summary>
        private void OnPnlNodeViewSizeChanged(object sender, EventArgs e)
        {
            pnlNodeView.PerformLayout();
        }

        /// <summary>
        /// The list is rebuilt each time the menu opens, so it always matches the current
        /// m_RecentFiles order that recent_Click indexes into.
        /// </summary>
        private void OnTsmiRecentFilesDropDownOpening(object sender, EventArgs e)
        {
            RefreshRecentFilesList();
        }

        private void OnBtnShowAllClick(object sender, EventArgs e)
        {
            int count = m_TextForms.Count;
            for (int i = 0; i < count; i++)
            {
                m_TextForms[i].ShowOptions();
            }
        }

        /// <summary>
        /// Creates one modeless search dialog and reuses it until it closes. Each call hands it the
        /// current text forms and file name, then shows it or brings it to the front.
        /// </summary>
        private void OnTsmiFindTextClick(object sender, EventArgs e)
        {
            if (m_SearchDialog == null)
            {
                m_SearchDialog = new KeywordTextSearchBox(this);
                m_SearchDialog.FormClosed += SearchDialogFormClosed;
            }
            m_SearchDialog.SetTextForms(m_PreloadedTextForms);
            m_SearchDialog.SetFileName(m_LoadFile);
            if (!m_SearchDialog.Visible)
            {
                m_SearchDialog.Show(this);
            }
            else
            {
                m_SearchDialog.BringToFront();
            }
        }

        /// <summary>
        /// The visual editor is modal. After it closes, its ScriptText replaces the box text
        /// whatever button closed it, and the using block disposes it.
        /// </summary>
        private void OnBtnEditVisualActionsClick(object sender, EventArgs e)
        {
            using (KeywordVisualScriptEditor editor = new KeywordVisualScriptEditor(KeywordVisualScriptItem.ScriptType.Action, scGlobalActions.Text))
            {
                editor.ShowDialog(this);
                scGlobalActions.Text = editor.ScriptText;
            }
        }

        /// <summary>
        /// Same flow as the actions editor, but for the conditions box.
        /// </summary>
        private void OnBtnEditVisualConditionsClick(object sender, EventArgs e)
        {
            using (KeywordVisualScriptEditor editor = new KeywordVisualScriptEditor(KeywordVisualScriptItem.ScriptType.Condition, scGlobalConditions.Text))
            {
                editor.ShowDialog(this);
                scGlobalConditions.Text = editor.ScriptText;
            }
        }

        /// <summary>
        /// CheckedChanged fires for both user and code changes, and each one is written straight
        /// into the dialog without the m_Updating check.
        /// </summary>
        private unsafe void OnCbVoiceCheckedChanged(object sender, EventArgs e)
        {
            if (m_Dialog != null)
            {
                m_Dialog->IsVoiced = cbVoice.Checked;
            }
        }

        /// <summary>
        /// Written straight into the dialog on every Checked change, in the same way as the voiced
        /// flag.
        /// </summary>
        private unsafe void OnCbPlayGreetingCheckedChanged(object sender, EventArgs e)
        {
            if (m_Dialog != null)
            {
                m_Dialog->PlayGreeting = cbPlayGreeting.Checked;
            }
        }

        /// <summary>
        /// Text box for the AI persona list. The designer makes it read-only, and a click opens the
        /// speaker list editor instead. Each new list is shown as text and reported to the parent
        /// form through AIPersonasChanged.
        /// </summary>
        public class EditAIListTextBox : TextBox
        {
            private MSpeakerList m_AIList;
            private KeywordMainForm m_Parent;

            public EditAIListTextBox(KeywordMainForm parent)
            {
                m_AIList = new MSpeakerList();
                m_Parent = parent;
            }

            public MSpeakerList Personas
            {
                get
                {
                    return m_AIList;
                }
                set
                {
                    // value.ToString() runs on the new value, so assigning null throws
                    // NullReferenceException.
                    m_AIList = value;
                    Text = value.ToString();
                    m_Parent.AIPersonasChanged();
                }
            }

            /// <summary>
            /// Reads the display names from the native AI personality table. Size entries are read
            /// starting at Buf, each 140 bytes after the one before: the third entry is at offset
            /// 280. The names are taken for EGender.Both. The editor's result is cast with "as", so
            /// a result that is not an MSpeakerList reaches the setter as null.
            /// </summary>
            protected unsafe override void OnClick(EventArgs e)
            {
                if (Enabled)
                {
                    SpeakerListEditor speakerListEditor = new SpeakerListEditor();
                    List<string> list = new List<string>();
                    PersonaTable* aiPersonas = &GameMemoryManager.Instance.GetCharacterCreationManager()->AiPersonalities;
                    var count = aiPersonas->Size;
                    if (count > 0)
                    {
                        var offset = 0;
                        var remaining = count;
                        while (remaining > 0)
                        {
                            var current = (CharacterCreationManager.AiPersonalityDesc*)((byte*)aiPersonas->Buf + offset);
                            list.Add(new string(CMLString.GetBuf(&current->DisplayName, EGender.Both)));
                            offset += 140;
                            remaining--;
                        }
                    }
                    speakerListEditor.FillList(list);
                    Personas = (speakerListEditor.EditValue(m_AIList) as MSpeakerList);
                    base.OnClick(e);
                }
            }
        }

        /// <summary>
        /// The entry that the SaveService runs. Execute calls the form's save handler and returns
        /// m_Success, which starts false, so it reports failure unless the save code calls
        /// SetSuccess(true) during that call. IsExecuting is true only while that call runs.
        /// </summary>
        public class KeywordSaveTask : SaveTask
        {
            protected KeywordMainForm m_Form;
            protected bool m_Execuring;
            protected bool m_Success;

            public KeywordSaveTask(KeywordMainForm form) : base("Keyword dialogs")
            {
                m_Form = form;
                m_Execuring = false;
                m_Success = false;
            }

            public bool IsExecuting()
            {
                return m_Execuring;
            }

            public void SetSuccess(bool success)
            {
                m_Success = success;
            }

            protected override bool Execute()
            {
                m_Execuring = true;
                m_Form.OnTsmiSaveClick(this, null);
                m_Execuring = false;
                return m_Success;
            }
        }

        /// <summary>
        /// Paths as read from and written to KeywordEditor.cfg. The m_Full* fields are not set by
        /// LoadConfig or SaveConfig, but the open dialog and the export handlers read them.
        /// </summary>
        public class Config
        {
            public string m_Datapath;
            public string m_GlobalDialog;
            public string m_StoryDialog;
            public string m_SourcePath;

            public string m_FullDatapath;
            public string m_FullGlobalDialog;
            public string m_FullStoryDialog;
            public string m_FullSourcePath;

            /// <summary>
            /// Stored in the file under the key "collapseNodes".
            /// </summary>
            public bool m_DefaultCollapsedNodes;
        }
    }
}
