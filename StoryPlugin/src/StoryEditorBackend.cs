using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using AlnoTix;
using FileAccess = AlnoTix.FileAccess;

namespace StoryPlugin
{
    /// <summary>
    /// Holds the goals of the loaded mod's story: reads and writes the goal files, fills the file
    /// explorer, opens goals in the text editor and keeps a save task open while a goal is
    /// unsaved.
    /// </summary>
    public class StoryEditorBackend : SaveTaskHandler
    {
        private const string InitSection = "INITSECTION";
        private const string KBSection = "KBSECTION";
        private const string ExitSection = "EXITSECTION";
        private const string EndExitSection = "ENDEXITSECTION";
        private const string ParentEdge = "ParentTargetEdge";

        private static StoryEditorBackend s_Instance;

        private readonly StoryIntelliSense m_IntelliSense = new StoryIntelliSense();
        private readonly SortedDictionary<string, StoryEditorScriptItem> m_Items = new SortedDictionary<string, StoryEditorScriptItem>(StringComparer.OrdinalIgnoreCase);
        private IOsirisManager m_OsirisManager;
        private IAutoCompleteSupplier m_AutoCompleteSupplier;
        private string m_CurrentPath = string.Empty;
        private StoryTextEditor m_TextEditor;
        private StoryEditorFileExplorer m_FileExplorer;
        private StoryErrorWindow m_ErrorWindow;

        private StoryEditorBackend() : base("Story")
        {
        }

        public static StoryEditorBackend Instance => s_Instance ?? (s_Instance = new StoryEditorBackend());

        public StoryTextEditor TextEditor => m_TextEditor ?? (m_TextEditor = new StoryTextEditor());

        public StoryEditorFileExplorer FileExplorer => m_FileExplorer ?? (m_FileExplorer = new StoryEditorFileExplorer());

        public StoryErrorWindow ErrorWindow => m_ErrorWindow ?? (m_ErrorWindow = new StoryErrorWindow());

        public IEnumerable<StoryEditorScriptItem> ScriptItems => m_Items.Values;

        internal StoryIntelliSense GetIntelliSense()
        {
            return m_IntelliSense;
        }

        /// <summary>
        /// The folder of the loaded mod's goal files.
        /// </summary>
        public string GetCurrentPath()
        {
            return m_CurrentPath;
        }

        /// <summary>
        /// Takes the game's story system and reloads the completion data and the goals of its
        /// folder.
        /// </summary>
        public void SetComponents(IOsirisManager osirisManager, IAutoCompleteSupplier autoCompleteSupplier)
        {
            m_OsirisManager = osirisManager;
            m_AutoCompleteSupplier = autoCompleteSupplier;
            m_IntelliSense.Init(osirisManager?.GetStoryHeaderFile() ?? string.Empty, autoCompleteSupplier?.GetObjectFile() ?? string.Empty);
            LoadGoals(osirisManager?.GetGoalsPath() ?? string.Empty);
        }

        /// <summary>
        /// Reads every goal file (*.txt) of the folder; ParentTargetEdge lines make the tree.
        /// </summary>
        public void LoadGoals(string path)
        {
            Clear();
            m_CurrentPath = path;
            if (!Directory.Exists(path))
                return;

            var parents = new Dictionary<StoryEditorScriptItem, string>();
            foreach (string file in Directory.GetFiles(path, "*.txt").OrderBy(f => f, StringComparer.OrdinalIgnoreCase))
            {
                var item = new StoryEditorScriptItem(Path.GetFileNameWithoutExtension(file));
                string parent = ReadGoal(file, item);
                item.SetPath(path);
                m_Items[item.Name] = item;
                if (parent != null)
                    parents[item] = parent;
            }
            foreach (var pair in parents)
            {
                StoryEditorScriptItem parent;
                if (m_Items.TryGetValue(pair.Value, out parent))
                    pair.Key.Parent = parent;
            }
            FillFileExplorer(m_FileExplorer?.FilterText ?? string.Empty);
        }

        /// <summary>
        /// Sets the item's sections from the goal file and returns the parent goal's name, or
        /// null for a top goal.
        /// </summary>
        private static string ReadGoal(string file, StoryEditorScriptItem item)
        {
            var sections = new StringBuilder[3] { new StringBuilder(), new StringBuilder(), new StringBuilder() };
            string parent = null;
            int section = -1;
            foreach (string line in File.ReadAllLines(file))
            {
                string trimmed = line.Trim();
                if (trimmed == InitSection) { section = 0; continue; }
                if (trimmed == KBSection) { section = 1; continue; }
                if (trimmed == ExitSection) { section = 2; continue; }
                if (trimmed == EndExitSection) { section = -1; continue; }
                if (section < 0)
                {
                    if (trimmed.StartsWith(ParentEdge))
                        parent = trimmed.Substring(ParentEdge.Length).Trim().Trim('"');
                    continue;
                }
                sections[section].AppendLine(line);
            }
            item.SetInit(TrimEnd(sections[0]));
            item.SetKB(TrimEnd(sections[1]));
            item.SetExit(TrimEnd(sections[2]));
            return parent;
        }

        private static string TrimEnd(StringBuilder text)
        {
            return text.ToString().TrimEnd('\r', '\n');
        }

        /// <summary>
        /// Writes the goal to its file in the folder; true when written.
        /// </summary>
        public bool SaveGoal(string path, StoryEditorScriptItem item)
        {
            string file = Path.Combine(path, item.Name + ".txt");
            var text = new StringBuilder();
            text.AppendLine("Version 1");
            text.AppendLine("SubGoalCombiner SGC_AND");
            text.AppendLine(InitSection);
            text.AppendLine(item.GetInit());
            text.AppendLine(KBSection);
            text.AppendLine(item.GetKB());
            text.AppendLine(ExitSection);
            text.AppendLine(item.GetExit());
            text.AppendLine(EndExitSection);
            if (item.Parent != null)
                text.AppendLine(ParentEdge + " \"" + item.Parent.Name + "\"");
            try
            {
                if (!FileAccess.Instance.PrepareForSave(file))
                    return false;
                Directory.CreateDirectory(path);
                File.WriteAllText(file, text.ToString());
            }
            catch (Exception exception)
            {
                ToolFramework.Instance.MessageService?.PostErrorMessage("Can't save goal " + file + ": " + exception.Message);
                return false;
            }
            item.SetChanged(false);
            return true;
        }

        /// <summary>
        /// Saves every changed goal; true when all were written.
        /// </summary>
        public override bool DoSave()
        {
            bool result = true;
            foreach (StoryEditorScriptItem item in m_Items.Values.Where(i => i.Changed).ToList())
                result &= SaveGoal(Path.GetDirectoryName(item.GetFile()), item);
            return result;
        }

        /// <summary>
        /// Opens the save task while a goal is unsaved.
        /// </summary>
        public void SetSaveTask()
        {
            AddSaveTask();
        }

        /// <summary>
        /// Closes the save task once no goal is unsaved.
        /// </summary>
        public void UpdateSaveTask()
        {
            if (!m_Items.Values.Any(item => item.Changed))
                RemoveSaveTask();
        }

        public bool IsPathPartOfCurrentMod(string path)
        {
            return !string.IsNullOrEmpty(m_CurrentPath) && !string.IsNullOrEmpty(path)
                && Path.GetFullPath(path).StartsWith(Path.GetFullPath(m_CurrentPath), StringComparison.OrdinalIgnoreCase);
        }

        public StoryEditorScriptItem GetScriptItemByName(string name)
        {
            StoryEditorScriptItem item;
            return name != null && m_Items.TryGetValue(Path.GetFileNameWithoutExtension(name), out item) ? item : null;
        }

        /// <summary>
        /// Fills the file explorer with the goals whose name holds the filter (any case), with
        /// their parents.
        /// </summary>
        public void FillFileExplorer(string filter)
        {
            if (m_FileExplorer == null)
                return;
            m_FileExplorer.BeginUpdate();
            m_FileExplorer.ClearNodes();
            foreach (StoryEditorScriptItem item in m_Items.Values)
            {
                if (string.IsNullOrEmpty(filter) || item.Name.IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0)
                    m_FileExplorer.AddScriptItem(item);
            }
            m_FileExplorer.ExpandAllNodes();
            m_FileExplorer.EndUpdate();
        }

        /// <summary>
        /// Copies the goal file into the loaded mod's folder; newFilePath gets the copy's path.
        /// </summary>
        public bool MoveGoalToCurrentMod(string file, ref string newFilePath)
        {
            newFilePath = Path.Combine(m_CurrentPath, Path.GetFileName(file));
            try
            {
                Directory.CreateDirectory(m_CurrentPath);
                File.Copy(file, newFilePath, true);
                File.SetAttributes(newFilePath, File.GetAttributes(newFilePath) & ~FileAttributes.ReadOnly);
                return true;
            }
            catch (Exception exception)
            {
                ToolFramework.Instance.MessageService?.PostErrorMessage(exception.Message);
                return false;
            }
        }

        /// <summary>
        /// Deletes the goal of that name and its file; its sub goals move up to its parent.
        /// </summary>
        public void NodeDeleted(string name)
        {
            StoryEditorScriptItem item = GetScriptItemByName(name.TrimEnd('*'));
            if (item == null)
                return;
            if (!string.IsNullOrEmpty(item.GetFile()) && File.Exists(item.GetFile()) && !FileAccess.Instance.DeleteFile(item.GetFile()))
                return;
            foreach (StoryEditorScriptItem child in m_Items.Values.Where(i => i.Parent == item))
            {
                child.Parent = item.Parent;
                child.SetChanged(true);
            }
            m_TextEditor?.CloseTab(item);
            m_Items.Remove(item.Name);
            item.Changed = false;
            UpdateSaveTask();
            FillFileExplorer(m_FileExplorer?.FilterText ?? string.Empty);
        }

        /// <summary>
        /// Asks for a name and adds an empty top goal of that name in the loaded mod, and opens
        /// it.
        /// </summary>
        public void OnNewScriptItem()
        {
            string name = AskName();
            if (string.IsNullOrEmpty(name))
                return;
            if (m_Items.ContainsKey(name))
            {
                MessageBox.Show("A goal named '" + name + "' already exists.");
                return;
            }
            StoryEditorScriptItem item = AddScriptItem(name, null);
            TextEditor.CreateOrFocusTabFromScriptItem(item);
        }

        /// <summary>
        /// Adds an empty, unsaved goal in the loaded mod's folder.
        /// </summary>
        public StoryEditorScriptItem AddScriptItem(string name, StoryEditorScriptItem parent)
        {
            var item = new StoryEditorScriptItem(name);
            item.SetPath(m_CurrentPath);
            item.Parent = parent;
            m_Items[name] = item;
            item.SetChanged(true);
            FillFileExplorer(m_FileExplorer?.FilterText ?? string.Empty);
            return item;
        }

        private static string AskName()
        {
            using (var form = new Form { Text = "New goal", Width = 300, Height = 110, FormBorderStyle = FormBorderStyle.FixedDialog, StartPosition = FormStartPosition.CenterParent })
            {
                var box = new TextBox { Dock = DockStyle.Top };
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
                form.Controls.Add(box);
                form.Controls.Add(ok);
                form.AcceptButton = ok;
                return form.ShowDialog() == DialogResult.OK ? box.Text.Trim() : null;
            }
        }

        /// <summary>
        /// Forgets the goals, closing their tabs and files.
        /// </summary>
        public void Clear()
        {
            foreach (StoryEditorScriptItem item in m_Items.Values)
            {
                m_TextEditor?.CloseTab(item);
                item.Dispose();
            }
            m_Items.Clear();
            RemoveSaveTask();
            m_FileExplorer?.ClearNodes();
        }
    }
}
