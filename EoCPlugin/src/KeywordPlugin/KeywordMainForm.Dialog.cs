/*
 * Keeps the form in step with a native keyword dialog held by pointer: opening, reloading, saving,
 * importing and exporting it, and adding, renaming, moving and deleting its nodes and texts.
 * Dialogs come from the game memory manager and are always released by Destroy followed by Free.
 * Each edit changes the native dialog first, then rebuilds the view through DisplayDialog,
 * DisplayNode and UpdateTexts, then calls ContentChanged. m_Updating is set while the view is
 * rebuilt so that selection events raised in the meantime are ignored. SaveEditingTexts runs
 * before any rebuild or save so that text still being edited reaches the dialog.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using AlnoTix;
using DortaLor;
using eoc;
using GameObjects;
using Path = System.IO.Path;

namespace KeywordPlugin
{
    /// <summary>
    /// The keyword dialog behind the form: opening, saving, importing and exporting it, and the
    /// editing of its nodes and texts. Index i of the dialog's nodes, of the tree's root nodes and
    /// of m_PreloadedTextForms is the same node.
    /// </summary>
    public partial class KeywordMainForm
    {
        private unsafe KeywordDialog* CreateDialog()
        {
            // Raw memory of the dialog's size is allocated and then built in place by Ctor, so
            // whoever gets the pointer must later call Destroy and Free.
            KeywordDialog* dialog = (KeywordDialog*)GameMemoryManager.Instance.GetMemoryManager().Alloc(sizeof(KeywordDialog));
            return KeywordDialog.Ctor(dialog);
        }

        /// <summary>An empty dialog that then takes the file's content, where the file can be read.</summary>
        private unsafe KeywordDialog* ReloadDialog(KeywordDialog* dialog, string fileName)
        {
            // The old dialog is released before a new one is built, so the caller must use the
            // returned pointer from then on.
            if (dialog != null)
            {
                dialog->Destroy();
                GameMemoryManager.Instance.GetMemoryManager().Free(dialog);
            }
            dialog = CreateDialog();
            // A null or missing file name gives an empty dialog, which is how a new dialog is
            // made.
            if (File.Exists(fileName))
            {
                KeywordDialog.Load(dialog, fileName);
            }
            return dialog;
        }

        private unsafe void DoOpenFile(string fileName)
        {
            // Unsaved changes are dealt with first, and declining stops the open before the file
            // is touched.
            if (!AskForSave())
            {
                return;
            }
            EFileRights rights = AlnoTix.FileAccess.Instance.OpenFile(fileName, true);
            // Only read or write rights go on, and any other result refuses the file.
            if (rights != EFileRights.Read && rights != EFileRights.Write)
            {
                MessageBox.Show(this, "Can't open file:\n" + fileName, "Error opening file!");
                return;
            }
            // The file is read into a fresh dialog, so the current dialog stays untouched if
            // reading fails.
            KeywordDialog* dialog = CreateDialog();
            if (!KeywordDialog.Load(dialog, fileName))
            {
                dialog->Destroy();
                GameMemoryManager.Instance.GetMemoryManager().Free(dialog);
                // On failure the file that OpenFile opened is closed again.
                AlnoTix.FileAccess.Instance.CloseFile(fileName);
                MessageBox.Show(this, "Can't read the keyword dialog:\n" + fileName, "Error opening file!");
                return;
            }
            if (m_Dialog != null)
            {
                m_Dialog->Destroy();
                GameMemoryManager.Instance.GetMemoryManager().Free(m_Dialog);
            }
            m_Dialog = dialog;
            // A template is a start for a new dialog: saving it asks for a file name.
            bool template = string.Equals(Path.GetExtension(fileName), ".template", StringComparison.OrdinalIgnoreCase);
            m_LoadFile = template ? null : fileName;
            AddRecentFile(fileName);
            Text = "Keyword editor - " + Path.GetFileName(fileName);
            DisplayDialog(0);
            // Read rights alone make the editor read-only, except for a template, which is saved
            // elsewhere anyway.
            if (rights == EFileRights.Read && !template)
            {
                EnableReadOnly();
            }
            else
            {
                DisableReadOnly();
            }
        }

        private unsafe void Save(KeywordDialog* dialog, string fileName)
        {
            // Pending edits are written into the dialog first, or the file would miss them.
            SaveEditingTexts();
            // A new file needs no preparing; an existing one must pass PrepareForSave before
            // KeywordDialog.Save runs, and either failure counts as a failed save.
            bool success = (!File.Exists(fileName) || AlnoTix.FileAccess.Instance.PrepareForSave(fileName, true)) && KeywordDialog.Save(dialog, fileName);
            if (m_SaveTask != null)
            {
                m_SaveTask.SetSuccess(success);
                if (success)
                {
                    // The save service drops the tasks it has run itself.
                    if (m_SaveTask.IsExecuting())
                    {
                        m_SaveTask = null;
                    }
                    else
                    {
                        RemoveSaveTask();
                    }
                }
            }
            if (success)
            {
                Text = "Keyword editor - " + Path.GetFileName(fileName);
            }
            else
            {
                MessageBox.Show(this, "Can't save file:\n" + fileName, "Error saving file!");
            }
        }

        /// <summary>Rebuilds the tree and the text forms from the dialog and shows the given node.</summary>
        private unsafe void DisplayDialog(int selectIndex)
        {
            // Set for the whole rebuild so that tree selection events raised by clearing and
            // adding nodes do nothing.
            m_Updating = true;
            foreach (List<KeywordTextForm> forms in m_PreloadedTextForms)
            {
                foreach (KeywordTextForm form in forms)
                {
                    form.Dispose();
                }
            }
            m_PreloadedTextForms.Clear();
            pnlNodeView.Controls.Clear();
            m_DialogTextEditor.Nodes.Clear();
            m_CurrentNode = null;
            m_CurrentTVNode = null;
            m_TextForms = new List<KeywordTextForm>();
            // Forms and tree nodes are built in node order, which keeps index i of the dialog, the
            // tree roots and m_PreloadedTextForms on the same node.
            int count = KeywordDialog.GetNodeCount(m_Dialog);
            for (int i = 0; i < count; i++)
            {
                KeywordNode* node = KeywordDialog.GetNode(m_Dialog, i);
                List<KeywordTextForm> forms = new List<KeywordTextForm>();
                for (int t = 0; t < KeywordNode.GetTextCount(node); t++)
                {
                    forms.Add(CreateTextForm(KeywordNode.GetText(node, t)));
                }
                m_PreloadedTextForms.Add(forms);
                KeywordNodeView.KeywordTreeNodeParent treeNode = new KeywordNodeView.KeywordTreeNodeParent(KeywordNode.GetName(node), node);
                m_DialogTextEditor.Nodes.Add(treeNode);
                UpdateTreeTexts(treeNode, forms);
                if (!m_Config.m_DefaultCollapsedNodes)
                {
                    treeNode.Expand();
                }
            }
            m_Preloaded = true;
            cbVoice.Checked = m_Dialog->IsVoiced;
            cbPlayGreeting.Checked = m_Dialog->PlayGreeting;
            chkAutoImport.Checked = m_Dialog->AutoImport;
            m_SpeakerNames = new List<MSpeakerList>();
            cbbOwner.SelectedIndex = -1;
            foreach (string names in KeywordDialog.GetOwnerNames(m_Dialog))
            {
                m_SpeakerNames.Add(new MSpeakerList(names));
            }
            SetOwnerNames(m_SpeakerNames);
            m_Updating = false;
            if (count > 0)
            {
                // The index is clamped to the nodes that exist: with 4 nodes, 7 shows node 3, -1
                // shows node 0, and no nodes shows none.
                DisplayNode(Math.Max(0, Math.Min(selectIndex, count - 1)));
            }
            else
            {
                DisplayNode(-1);
            }
            if (m_SearchDialog != null && !m_SearchDialog.IsDisposed)
            {
                // The search dialog gets the new forms, since the old ones were disposed above.
                m_SearchDialog.SetTextForms(m_PreloadedTextForms);
            }
        }

        private unsafe KeywordTextForm CreateTextForm(KeywordText* text)
        {
            KeywordTextForm form = new KeywordTextForm(this, text);
            // Forms built while read-only start read-only as well.
            if (m_ReadOnly)
            {
                form.EnableReadOnly();
            }
            return form;
        }

        /// <summary>Fills the node's controls and shows its texts; -1 shows no node.</summary>
        private unsafe void DisplayNode(int index)
        {
            m_Updating = true;
            if (index < 0 || index >= m_DialogTextEditor.Nodes.Count)
            {
                m_CurrentNode = null;
                m_CurrentTVNode = null;
                m_TextForms = new List<KeywordTextForm>();
                idLabel.Text = "";
                txtDisplayedKeyword.Text = "";
                scGlobalActions.Text = "";
                scGlobalConditions.Text = "";
                cbShowAtStart.Checked = false;
                cbLastKeyword.Checked = false;
                cbbOwner.SelectedIndex = cbbOwner.Items.Count > 0 ? 0 : -1;
                txtAiPersonas.Personas = new MSpeakerList();
            }
            else
            {
                KeywordNodeView.KeywordTreeNodeParent treeNode = (KeywordNodeView.KeywordTreeNodeParent)m_DialogTextEditor.Nodes[index];
                KeywordNode* node = treeNode.GetKeywordNode();
                m_CurrentNode = node;
                m_CurrentTVNode = treeNode;
                m_TextForms = m_PreloadedTextForms[index];
                idLabel.Text = KeywordNode.GetName(node);
                txtDisplayedKeyword.Text = KeywordNode.GetDisplayedText(node);
                scGlobalActions.Text = KeywordNode.GetActions(node);
                scGlobalConditions.Text = KeywordNode.GetConditions(node);
                cbShowAtStart.Checked = node->ShowAtStart;
                cbLastKeyword.Checked = node->IsLastKeyword;
                // Owner n selects item n + 1, capped at the last item: with 3 items, Owner 4
                // selects item 2.
                cbbOwner.SelectedIndex = Math.Min(node->Owner + 1, cbbOwner.Items.Count - 1);
                txtAiPersonas.Personas = new MSpeakerList(KeywordNode.GetAiPersonas(node));
                // The selection moves to this node only if neither it nor one of its text children
                // is selected, so clicking a text keeps that text selected.
                if (m_DialogTextEditor.SelectedNode == null || (m_DialogTextEditor.SelectedNode != treeNode && m_DialogTextEditor.SelectedNode.Parent != treeNode))
                {
                    m_DialogTextEditor.SelectedNode = treeNode;
                }
            }
            m_Updating = false;
            // Runs after m_Updating is cleared, and null marks every text of the node as changed.
            UpdateTexts(null);
        }

        /// <summary>
        /// Shows the current node's text forms in order; the listed texts (all for null) changed.
        /// </summary>
        private unsafe void UpdateTexts(List<int> indices)
        {
            m_LastUpdatedNode = m_CurrentNode;
            // The changed indices are kept with the node so that later code can see what the last
            // update touched.
            m_LastUpdatedTextIndex = indices ?? new List<int>();
            if (indices == null)
            {
                for (int i = 0; i < m_TextForms.Count; i++)
                {
                    m_LastUpdatedTextIndex.Add(i);
                }
            }
            // Layout is held off while all forms are added, so the panel lays out once at the end.
            pnlNodeView.SuspendLayout();
            pnlNodeView.Controls.Clear();
            // Forms docked to the top stack upwards, so the last text is added first.
            for (int i = m_TextForms.Count - 1; i >= 0; i--)
            {
                pnlNodeView.Controls.Add(m_TextForms[i]);
            }
            pnlNodeView.ResumeLayout();
            if (m_CurrentTVNode != null)
            {
                UpdateTreeTexts(m_CurrentTVNode, m_TextForms);
            }
        }

        /// <summary>The tree node's children follow the forms: one child per text, named after its first line.</summary>
        private unsafe void UpdateTreeTexts(TreeNode treeNode, List<KeywordTextForm> forms)
        {
            // The children are rebuilt only when their count or their forms' order differs, so
            // reordering rebuilds them and a text edit only relabels them.
            bool same = treeNode.Nodes.Count == forms.Count;
            for (int i = 0; same && i < forms.Count; i++)
            {
                same = ((KeywordNodeView.KeywordTreeNodeChild)treeNode.Nodes[i]).GetTextForm() == forms[i];
            }
            if (!same)
            {
                treeNode.Nodes.Clear();
                foreach (KeywordTextForm form in forms)
                {
                    treeNode.Nodes.Add(new KeywordNodeView.KeywordTreeNodeChild("", form));
                }
            }
            for (int i = 0; i < forms.Count; i++)
            {
                List<string> lines = KeywordText.GetLines(forms[i].GetKeywordText());
                // A text whose first line is "Hello" at position 2 is labelled "2: Hello", and a
                // text with no lines is labelled "2: ".
                treeNode.Nodes[i].Text = (i + 1) + ": " + (lines.Count > 0 ? lines[0] : "");
            }
        }

        /// <summary>Shows the node at nodeIndex and brings its text at formIndex into view.</summary>
        public void DisplayTextNode(uint nodeIndex, uint formIndex)
        {
            // The node is shown only when it isn't already current; an index out of range shows no
            // node.
            if (m_CurrentTVNode == null || m_CurrentTVNode.Index != (int)nodeIndex)
            {
                DisplayNode((int)nodeIndex);
            }
            // A form index past the node's texts is ignored.
            if (formIndex < m_TextForms.Count)
            {
                pnlNodeView.ScrollControlIntoView(m_TextForms[(int)formIndex]);
            }
        }

        private void OnNodeViewAfterSelect(object sender, TreeViewEventArgs e)
        {
            // Selections raised while the view is being rebuilt are ignored.
            if (m_Updating || e.Node == null)
            {
                return;
            }
            TreeNode root = e.Node.Parent ?? e.Node;
            // A text child opens its parent node and scrolls to that text, and a node opens at its
            // first text.
            DisplayTextNode((uint)root.Index, e.Node.Parent != null ? (uint)e.Node.Index : 0u);
        }

        /// <summary>A renamed node keeps its texts; an empty or taken name is refused.</summary>
        private unsafe void OnNodeViewAfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            KeywordNodeView.KeywordTreeNodeParent treeNode = e.Node as KeywordNodeView.KeywordTreeNodeParent;
            // A text child isn't a parent node, and a null label means the edit ended without a
            // change, so both are cancelled.
            if (treeNode == null || e.Label == null)
            {
                e.CancelEdit = true;
                return;
            }
            string name = e.Label.Trim();
            // Reusing a node's current name also cancels, since FindNode finds that node itself,
            // so nothing changes.
            if (name.Length == 0 || KeywordDialog.FindNode(m_Dialog, name) != null)
            {
                e.CancelEdit = true;
                return;
            }
            KeywordNode.SetName(treeNode.GetKeywordNode(), name);
            if (treeNode.GetKeywordNode() == m_CurrentNode)
            {
                idLabel.Text = name;
            }
            ContentChanged();
        }

        private void OnBtnAddNodeClick(object sender, EventArgs e)
        {
            AddNode(txtNewNode.Text.Trim());
        }

        private unsafe bool AddNode(string name)
        {
            // An empty or taken name only writes to the status bar, and nothing is added.
            if (name.Length == 0 || KeywordDialog.FindNode(m_Dialog, name) != null)
            {
                tsStatusLabel.Text = name.Length == 0 ? "A node needs a name" : "A node named " + name + " exists";
                return false;
            }
            SaveEditingTexts();
            KeywordDialog.AddNode(m_Dialog, name);
            txtNewNode.Text = "";
            // The new node is last in the dialog, so the view rebuilds and shows it.
            DisplayDialog(KeywordDialog.GetNodeCount(m_Dialog) - 1);
            ContentChanged();
            return true;
        }

        /// <summary>A text form asks for the node that one of its texts leads to.</summary>
        public unsafe void SubnodeAdded(string id)
        {
            // A node is added only for a non-empty id that no node has yet, and the view stays on
            // the current node.
            if (!string.IsNullOrEmpty(id) && KeywordDialog.FindNode(m_Dialog, id) == null)
            {
                int current = m_CurrentTVNode != null ? m_CurrentTVNode.Index : 0;
                SaveEditingTexts();
                KeywordDialog.AddNode(m_Dialog, id);
                DisplayDialog(current);
                ContentChanged();
            }
        }

        private unsafe void OnBtnAddTextClick(object sender, EventArgs e)
        {
            if (m_CurrentNode == null)
            {
                return;
            }
            // The native text and its form are added at the end together, which keeps the form
            // list and the node's texts the same length.
            m_TextForms.Add(CreateTextForm(KeywordNode.AddText(m_CurrentNode)));
            UpdateTexts(new List<int> { m_TextForms.Count - 1 });
            ContentChanged();
        }

        public unsafe void DeleteKeywordText(KeywordText* text)
        {
            // The form is found by its native text pointer, and a text that isn't in the current
            // node is ignored.
            int index = m_TextForms.FindIndex(form => form.GetKeywordText() == text);
            if (m_CurrentNode == null || index < 0)
            {
                return;
            }
            KeywordTextForm removed = m_TextForms[index];
            m_TextForms.RemoveAt(index);
            KeywordNode.RemoveText(m_CurrentNode, text);
            // The form leaves the panel here before it is disposed.
            UpdateTexts(null);
            removed.Dispose();
            ContentChanged();
        }

        public unsafe void MoveUp(KeywordTextForm form)
        {
            int index = m_TextForms.IndexOf(form);
            if (index > 0)
            {
                MoveText(index, index - 1);
            }
        }

        public unsafe void MoveDown(KeywordTextForm form)
        {
            int index = m_TextForms.IndexOf(form);
            if (index >= 0 && index < m_TextForms.Count - 1)
            {
                MoveText(index, index + 1);
            }
        }

        /// <summary>
        /// The form list and the native node are moved the same way so that their indices stay
        /// matched. Moving 2 to 1 marks indices 2 and 1 as changed.
        /// </summary>
        private unsafe void MoveText(int from, int to)
        {
            KeywordTextForm form = m_TextForms[from];
            m_TextForms.RemoveAt(from);
            m_TextForms.Insert(to, form);
            KeywordNode.MoveText(m_CurrentNode, from, to);
            UpdateTexts(new List<int> { from, to });
            ContentChanged();
        }

        private unsafe void OnTsmiDeleteClick(object sender, EventArgs e)
        {
            if (m_CurrentNode == null || m_ReadOnly)
            {
                return;
            }
            // The index is taken before removal, so the rebuild shows the node that moved into
            // this place, or the new last node.
            int index = m_CurrentTVNode.Index;
            SaveEditingTexts();
            KeywordDialog.RemoveNode(m_Dialog, m_CurrentNode);
            m_CurrentNode = null;
            DisplayDialog(index);
            ContentChanged();
        }

        private void OnTsmiRenameClick(object sender, EventArgs e)
        {
            if (m_CurrentTVNode != null)
            {
                // BeginEdit throws unless the tree allows label edits, so LabelEdit is turned on
                // first.
                m_DialogTextEditor.LabelEdit = true;
                m_CurrentTVNode.BeginEdit();
            }
        }

        private unsafe void OnTsmiNewClick(object sender, EventArgs e)
        {
            if (!AskForSave())
            {
                return;
            }
            // A null file name gives an empty dialog, and clearing m_LoadFile makes the next save
            // ask for a file name.
            m_Dialog = ReloadDialog(m_Dialog, null);
            m_LoadFile = null;
            Text = "Keyword editor";
            DisableReadOnly();
            DisplayDialog(0);
        }

        private unsafe void OnTsmiSaveAsTemplateClick(object sender, EventArgs e)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Title = "Save as template";
            saveFileDialog.InitialDirectory = m_Config.m_FullDatapath;
            saveFileDialog.Filter = "Dialog template (*.template)|*.template";
            if (saveFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                SaveEditingTexts();
                // The template is written directly, without PrepareForSave, and m_LoadFile and the
                // title stay as they were.
                if (!KeywordDialog.Save(m_Dialog, saveFileDialog.FileName))
                {
                    MessageBox.Show(this, "Can't save file:\n" + saveFileDialog.FileName, "Error saving file!");
                }
            }
        }

        /// <summary>The dialog gets a new UUID, as a copy of another dialog needs.</summary>
        private unsafe void OnTsmiFixUUIDS(object sender, EventArgs e)
        {
            if (m_Dialog != null && !m_ReadOnly)
            {
                KeywordDialog.SetUUID(m_Dialog, Guid.NewGuid().ToString());
                ContentChanged();
            }
        }

        private unsafe void OnTsmiImportNodeClick(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Title = "Import Nodes";
            openFileDialog.InitialDirectory = m_Config.m_FullDatapath;
            openFileDialog.Filter = "Dialog files (*.lsx)|*.lsx|All files (*.*)|*.*";
            if (openFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                // Nodes come from a temporary dialog that is released once they are copied.
                KeywordDialog* source = ReloadDialog(null, openFileDialog.FileName);
                ImportNodes(source, false);
                source->Destroy();
                GameMemoryManager.Instance.GetMemoryManager().Free(source);
            }
        }

        /// <summary>
        /// Copies nodes of another dialog into this one: all of them, or those picked in the chooser.
        /// A node replaces the node of the same name.
        /// </summary>
        private unsafe void ImportNodes(KeywordDialog* source, bool all)
        {
            if (source == null || m_Dialog == null)
            {
                return;
            }
            List<string> names = new List<string>();
            for (int i = 0; i < KeywordDialog.GetNodeCount(source); i++)
            {
                names.Add(KeywordNode.GetName(KeywordDialog.GetNode(source, i)));
            }
            // With all set, every node is taken and no chooser is shown.
            if (!all)
            {
                using (KeywordChooseNodeDialog chooser = new KeywordChooseNodeDialog(names))
                {
                    chooser.ShowDialog(this);
                    names = chooser.GetSelectedNodes();
                }
            }
            // An empty choice, a cancelled chooser included, changes nothing.
            if (names.Count == 0)
            {
                return;
            }
            SaveEditingTexts();
            foreach (string name in names)
            {
                KeywordDialogExtension.ReplaceNode(m_Dialog, KeywordDialog.FindNode(source, name));
            }
            // The rebuild keeps the same node index on screen.
            DisplayDialog(m_CurrentTVNode != null ? m_CurrentTVNode.Index : 0);
            ContentChanged();
        }

        private unsafe void OnTsmiExportClick(object sender, EventArgs e)
        {
            if (m_CurrentNode == null)
            {
                return;
            }
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Title = "Export Node";
            saveFileDialog.InitialDirectory = m_Config.m_FullDatapath;
            saveFileDialog.Filter = "Dialog files (*.lsx)|*.lsx|All files (*.*)|*.*";
            // An existing file is merged into rather than replaced, so there is no overwrite
            // prompt: its nodes are loaded first and only the node of this name is replaced.
            saveFileDialog.OverwritePrompt = false;
            if (saveFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                KeywordDialog* target = ReloadDialog(null, saveFileDialog.FileName);
                ExportNode(target, saveFileDialog.FileName);
                target->Destroy();
                GameMemoryManager.Instance.GetMemoryManager().Free(target);
            }
        }

        /// <summary>Copies the current node into the target dialog (replacing the node of its name) and saves the target.</summary>
        private unsafe void ExportNode(KeywordDialog* target, string fileName)
        {
            if (m_CurrentNode == null || target == null)
            {
                return;
            }
            SaveEditingTexts();
            KeywordDialogExtension.ReplaceNode(target, m_CurrentNode);
            // An existing target must pass PrepareForSave, and a failure there or in
            // KeywordDialog.Save only shows a message.
            if ((File.Exists(fileName) && !AlnoTix.FileAccess.Instance.PrepareForSave(fileName, true)) || !KeywordDialog.Save(target, fileName))
            {
                MessageBox.Show(this, "Can't save file:\n" + fileName, "Error saving file!");
            }
        }

        private unsafe void OnTsmiNamesClick(object sender, EventArgs e)
        {
            using (KeywordCharacterDialog dialog = new KeywordCharacterDialog())
            {
                // The dialog always edits four owner slots, and slots beyond the known names start
                // empty.
                for (int i = 0; i < 4; i++)
                {
                    dialog.SetNames((uint)i, i < m_SpeakerNames.Count ? m_SpeakerNames[i] : new MSpeakerList());
                }
                // Cancelling or being read-only leaves the names as they were, so a read-only
                // dialog can be viewed but not changed.
                if (dialog.ShowDialog(this) != DialogResult.OK || m_ReadOnly)
                {
                    return;
                }
                m_SpeakerNames = new List<MSpeakerList>();
                // The owner list taken from the dialog is cleared and refilled with the four
                // slots' names as strings.
                List<string> owners = KeywordDialog.GetOwnerNames(m_Dialog);
                owners.Clear();
                for (int i = 0; i < 4; i++)
                {
                    m_SpeakerNames.Add(dialog.GetNames((uint)i));
                    owners.Add(m_SpeakerNames[i].ToString());
                }
            }
            SetOwnerNames(m_SpeakerNames);
            ContentChanged();
        }
    }
}
