/*
 * Each test creates a new module, makes it the active mod and points the game data path at its own
 * temp folder. It then writes two scripts there, Guard.charScript with one DisplayText call and
 * Chest.itemScript with two, one of them lower case. The tests drive the script editor panel and
 * its search dialog, whose private controls and click handler are reached through reflection.
 * Dispose deletes the temp folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AlnoTix;
using DortaLor;
using EoCPlugin;
using Xunit;

namespace Editor.Tests
{
    /// <summary>
    /// The script editor opens, searches and saves the script files of the active mod.
    /// </summary>
    public class ScriptEditorTests : IDisposable
    {
        /// <summary>
        /// Temp game data root with a trailing "/", deleted recursively in Dispose along with
        /// everything under it.
        /// </summary>
        private readonly string m_Root;
        /// <summary>
        /// Scripts folder as ScriptFileHelper reports it, read only after GameDataPath has been
        /// set.
        /// </summary>
        private readonly string m_Scripts;

        public unsafe ScriptEditorTests()
        {
            FrameworkPlugin framework = new FrameworkPlugin();
            Assert.True(framework.Init());
            // A new GUID suffix gives every test instance its own module name.
            string name = "Scripts" + Guid.NewGuid().ToString("N");
            string guid = Guid.NewGuid().ToString();
            ls.Globals.ModuleManager_CreateModule(FrameworkPlugin.ModManager, name, "Adventure", guid);
            ((ToolFramework.Instance.Game as EoCPlugin.EoCPluginClass) ?? new EoCPlugin.EoCPluginClass()).LoadModule(guid);
            Assert.Equal(guid, FrameworkPlugin.MModManager.ActiveMod.GUID.ToString());

            m_Root = Path.Combine(Path.GetTempPath(), "eoc-scripts-" + Guid.NewGuid().ToString("N")) + "/";
            ToolFramework.Instance.GameDataPath = m_Root;
            m_Scripts = ScriptFileHelper.ScriptsFolderPath;
            Directory.CreateDirectory(m_Scripts);
            // Its lines by index: 0 INIT, 3 EVENT Greet, 7 the DisplayText action, then an empty
            // line after the final newline; the collapse test relies on indexes 3 and 7.
            File.WriteAllText(Path.Combine(m_Scripts, "Guard.charScript"),
                "INIT\n\tCHARACTER:__Me\nEVENTS\nEVENT Greet\nON\n\tOnInit()\nACTIONS\n\tDisplayText(__Me, \"Halt\", 2)\n");
            // Holds "DisplayText" once and "displaytext" once, so a case-insensitive search finds
            // 3 hits over both files and a case-sensitive one finds 2.
            File.WriteAllText(Path.Combine(m_Scripts, "Chest.itemScript"),
                "INCLUDE Guard.charScript\nEVENTS\nEVENT Open\nACTIONS\n\tDisplayText(__Me, \"Locked\", 1)\n\tdisplaytext(__Me, \"Open\", 1)\n");
        }

        public void Dispose()
        {
            Directory.Delete(m_Root, true);
        }

        /// <summary>
        /// Reads a private instance field by name; GetField returns null for an unknown name, so
        /// the call then throws NullReferenceException.
        /// </summary>
        private static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        /// <summary>
        /// Each call is one press of Find: it sets the combo text, invokes the private click
        /// handler with a null sender and returns the results label.
        /// </summary>
        internal static string Find(ScriptSearchDialog dialog, string text)
        {
            Field<ComboBox>(dialog, "cbFind").Text = text;
            dialog.GetType().GetMethod("OnBtnFindClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(dialog, new object[] { null, EventArgs.Empty });
            return Field<Label>(dialog, "lblResults").Text;
        }

        [Fact]
        public void SearchInAllScriptsStepsThroughTheHitsAndOpensTheirFiles()
        {
            ScriptEditorPanel editor = new ScriptEditorPanel();
            // The dialog opens the files of its hits as panels of this editor, which
            // GetScriptPanels counts.
            ScriptSearchDialog dialog = new ScriptSearchDialog(editor);

            // Case-insensitive by default: three hits in two files, in file order.
            string first = Find(dialog, "DisplayText");
            // The first hit is in Guard.charScript, so exactly one panel is open afterwards.
            Assert.Equal("Viewing: 1 of 3 results", first);
            Assert.Single(editor.GetScriptPanels());
            Assert.Equal("Viewing: 2 of 3 results", Find(dialog, "DisplayText"));
            Assert.Equal("Viewing: 3 of 3 results", Find(dialog, "DisplayText"));
            // The third hit is in Chest.itemScript, which opens a second panel.
            Assert.Equal(2, editor.GetScriptPanels().Count);
            // After the last hit the search starts over.
            Assert.Equal("Viewing: 1 of 3 results", Find(dialog, "DisplayText"));

            // Changing an option starts over at the first hit.
            Field<CheckBox>(dialog, "chkMatchCase").Checked = true;
            // A search with no hits reports 0 of 0.
            Assert.Equal("Viewing: 0 of 0 results", Find(dialog, "NoSuchCall"));
            // Case-sensitive: Guard's call and Chest's "Locked" call match, while the lower-case
            // "displaytext" does not, giving 2.
            Assert.Equal("Viewing: 1 of 2 results", Find(dialog, "DisplayText"));

            // Open scripts only: the panels opened above.
            Field<ComboBox>(dialog, "cbLookIn").SelectedIndex = 1;
            // Both files are already open, so limiting the search to open scripts still finds the
            // same 2 hits.
            Assert.Equal("Viewing: 1 of 2 results", Find(dialog, "DisplayText"));
        }

        [Fact]
        public void ALineTypedInTwoGoes_TheFirstEndingAfterABackslashInItsString_IsSaved()
        {
            ScriptEditorPanel editor = new ScriptEditorPanel();
            string file = Path.Combine(m_Scripts, "Guard.charScript").Replace("\\", "/");
            ScriptPanel panel = editor.CreateScriptPanel(file);

            // A line typed in two goes, the first ending inside its string right after a backslash.
            panel.Editor.InsertText(panel.Editor.TextLength, "\tDisplayText(__Me, \"Halt\\");
            panel.Editor.InsertText(panel.Editor.TextLength, "n\", 2)\n");
            Assert.True(panel.SaveScript());
            // The saved text keeps the backslash followed by "n" as two characters inside the
            // string, not a line break.
            Assert.EndsWith("\tDisplayText(__Me, \"Halt\\n\", 2)\n", File.ReadAllText(file));
        }

        [Fact]
        public void CollapseAllFoldsTheLastEventUpToTheEndOfTheScript()
        {
            ScriptPanel panel = new ScriptEditorPanel().CreateScriptPanel(Path.Combine(m_Scripts, "Guard.charScript").Replace("\\", "/"));

            // First throws if the context menu has no item with the text "Collapse All".
            ToolStripItem collapseAll = panel.Editor.ContextMenuStrip.Items.Cast<ToolStripItem>().First(item => item.Text == "Collapse All");
            collapseAll.PerformClick();
            Assert.True(panel.Editor.Lines[3].IsVisible);
            Assert.False(panel.Editor.Lines[7].IsVisible);
        }

        [Fact]
        public void EditedScriptIsSavedAndReloaded()
        {
            ScriptEditorPanel editor = new ScriptEditorPanel();
            string file = Path.Combine(m_Scripts, "Guard.charScript").Replace("\\", "/");
            ScriptPanel panel = editor.CreateScriptPanel(file);
            // Asking for the same file with backslashes returns the existing panel instead of
            // creating a second one.
            Assert.Same(panel, editor.CreateScriptPanel(file.Replace("/", "\\")));
            Assert.False(panel.Dirty);
            // The tab shows the file name, and an asterisk is added while the panel is dirty.
            Assert.Equal("Guard.charScript", panel.Text);

            // Replacing the whole text is enough to mark the panel dirty.
            panel.Editor.Text = panel.Editor.Text.Replace("Halt", "Stop");
            Assert.True(panel.Dirty);
            Assert.Equal("Guard.charScript*", panel.Text);
            Assert.True(panel.SaveScript());
            Assert.False(panel.Dirty);
            Assert.Contains("\"Stop\"", File.ReadAllText(file));

            // The file is changed on disk behind the editor; ReloadScript takes the disk text and
            // clears Dirty.
            File.WriteAllText(file, "INIT\n");
            Assert.True(panel.ReloadScript());
            Assert.Equal("INIT\n", panel.Editor.Text);
            Assert.False(panel.Dirty);
        }
    }
}
