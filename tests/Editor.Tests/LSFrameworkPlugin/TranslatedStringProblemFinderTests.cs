/*
 * Sets up its own service manager, an active module with a Localization folder under a temporary
 * game data path, and a started key plugin. The tests write tab-separated key files there and open
 * them through the plugin's editor. TranslatedStringKeyProblemFinder is refreshed through its
 * toolbar, with the message queue pumped until it reports Done!, and its list is read as
 * "<path>(<key>)" strings. The speakers of the files open in the editor decide which keys are
 * problems. Panels are edited by CSV import, and their dirty state and title show whether they
 * still need saving.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AlnoTix;
using DortaLor;
using Xunit;

namespace Editor.Tests
{
    /// <summary>
    /// Tools > Translated string key problems: the finder lists the keys of the loaded module's
    /// key files that name no speaker or a speaker the editor does not know; a listed key opens in
    /// the editor at that key, where a CSV import fixes it.
    /// </summary>
    [Collection("AlnoTix framework")]
    public class TranslatedStringProblemFinderTests : IDisposable
    {
        private readonly string m_DataPath = Path.Combine(Path.GetTempPath(), "tskeys-" + Guid.NewGuid().ToString("N"));
        private readonly string m_Localization;
        private readonly PluginService m_PluginService;
        private readonly TranslatedStringKeyPlugin m_Plugin;

        public unsafe TranslatedStringProblemFinderTests()
        {
            // As the editor's start joins them (the menu bar is WPF-bound: its Tools items are
            // called directly here).
            ServiceManager services = new ServiceManager();
            // Replaces the shared service manager, so the framework finds this test's message and
            // plugin services.
            ToolFramework.Instance.ServiceManagerInstance = services;
            services.AddService(ToolFramework.Instance.MessageService);
            m_PluginService = new PluginService();
            services.AddService(m_PluginService);

            // The framework is set up first. Then a module with a fresh name and GUID is created
            // and made active, as the assert confirms.
            Assert.True(new FrameworkPlugin().Init());
            string name = "Loca" + Guid.NewGuid().ToString("N");
            string guid = Guid.NewGuid().ToString();
            ls.Globals.ModuleManager_CreateModule(FrameworkPlugin.ModManager, name, "Adventure", guid);
            ((ToolFramework.Instance.Game as EoCPlugin.EoCPluginClass) ?? new EoCPlugin.EoCPluginClass()).LoadModule(guid);
            Assert.Equal(guid, FrameworkPlugin.MModManager.ActiveMod.GUID.ToString());
            // Key files are written into <data>/Public/<module name>/Localization, which is
            // created here.
            ToolFramework.Instance.GameDataPath = m_DataPath + Path.DirectorySeparatorChar;
            m_Localization = Path.Combine(m_DataPath, "Public", name, "Localization");
            Directory.CreateDirectory(m_Localization);

            m_Plugin = new TranslatedStringKeyPlugin();
            m_PluginService.AddPlugin(m_Plugin);
            // The plugin is registered with the plugin service before Start is called. Dispose
            // removes it again.
            m_Plugin.Start();
        }

        public void Dispose()
        {
            m_PluginService.RemovePlugin(m_Plugin);
            // An IOException while deleting is ignored, so cleanup cannot fail a test.
            try { Directory.Delete(m_DataPath, true); } catch (IOException) { }
        }

        // Key file rows: key, handle, text, speakers, extra data, stub flag.
        private string WriteKeys(string name, params string[] rows)
        {
            // Rows are joined with '\n', with one '\n' after the last row, and fields are tab
            // separated. For example, "bye\t\tGoodbye\tAlice\t\tFalse" is key bye, an empty
            // handle, text Goodbye, speaker Alice, no extra data and stub False.
            string file = Path.Combine(m_Localization, name);
            File.WriteAllText(file, string.Join("\n", rows) + "\n");
            return file;
        }

        /// <summary>
        /// Depth-first search: each child is tried itself and then searched. It returns the first
        /// match in control order, or null if none is found.
        /// </summary>
        private static T Find<T>(Control parent) where T : Control
        {
            foreach (Control child in parent.Controls)
            {
                T found = child as T ?? Find<T>(child);
                if (found != null)
                    return found;
            }
            return null;
        }

        private static List<string> Refresh(TranslatedStringKeyProblemFinder finder)
        {
            ToolStrip toolbar = Find<ToolStrip>(finder);
            // The last toolbar item shows the status. It is set to "..." first, so a "Done!" left
            // by an earlier refresh cannot end the wait at once.
            ToolStripItem log = toolbar.Items[toolbar.Items.Count - 1];
            log.Text = "...";
            // The first toolbar item starts the refresh.
            toolbar.Items[0].PerformClick();
            DateTime end = DateTime.Now.AddSeconds(20);
            // Waits up to 20 seconds. DoEvents pumps the message queue so updates queued on the UI
            // thread by the refresh can run, and the assert fails if Done! never shows.
            while (log.Text != "Done!" && DateTime.Now < end)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
            Assert.Equal("Done!", log.Text);
            return Find<ListBox>(finder).Items.Cast<object>().Select(item => item.ToString()).ToList();
        }

        [Fact]
        public void AFailedSaveOnCloseKeepsThePanelOpenWithItsEdits()
        {
            // bye starts with speaker Alice, and the import below changes its text.
            string keys = WriteKeys("Dialogs.lsb", "bye\t\tGoodbye\tAlice\t\tFalse");
            m_Plugin.CreatePanel(this);
            TranslatedStringKeyPanel panel = m_Plugin.GetTranslatedStringKeyEditorForm().CreateTranslatedStringKeyPanel(keys);
            string csv = Path.Combine(m_DataPath, "fix.csv");
            // The quoted second field keeps its comma, so the content becomes "Goodbye, then". The
            // columns are key, content and speaker.
            File.WriteAllText(csv, "bye,\"Goodbye, then\",Alice\n");
            panel.ImportFromCSV(csv);

            // The key file is read-only, so the save the user asks for on closing fails.
            File.SetAttributes(keys, FileAttributes.ReadOnly);
            // Close blocks in a modal dialog. A Windows Forms timer ticks from the message loop
            // that dialog runs, so the Tick handler can find and click its Yes button. '&' is
            // stripped from the button text because it marks a shortcut letter.
            var answer = new Timer { Interval = 50 };
            answer.Tick += (s, e) =>
            {
                Button yes = Application.OpenForms.Cast<Form>().SelectMany(f => f.Controls.OfType<Button>()).FirstOrDefault(b => b.Text.Replace("&", "") == "Yes");
                if (yes == null)
                    return;
                // The timer is stopped before the click, so Yes is clicked only once.
                answer.Stop();
                yes.PerformClick();
            };
            answer.Start();
            panel.Close();
            answer.Dispose();
            // The file is made writable again before the asserts, so it is not left read-only if
            // one of them fails.
            File.SetAttributes(keys, FileAttributes.Normal);

            // The save failed, so the close is called off: the panel is not disposed, is still
            // dirty, and keeps the imported text.
            Assert.False(panel.IsDisposed);
            Assert.True(panel.Dirty);
            Assert.Equal("Goodbye, then", panel.GetTable().Rows.Find("bye")["Content"]);
        }

        [Fact]
        public void FindsKeysWithoutOrWithUnknownSpeakersAndOpensThemInTheEditor()
        {
            string known = WriteKeys("Speakers.lsb", "intro\t\tHi\tAlice\t\tFalse");
            // With only Speakers.lsb open, Alice is the only known speaker. greet is fine, bye
            // names no one, and shout names Alice and Bob, separated by ';', where Bob is unknown.
            string dialogs = WriteKeys("Dialogs.lsb",
                "greet\t\tHello\tAlice\t\tFalse",
                "bye\t\tGoodbye\t\t\tFalse",
                "shout\t\tHey\tAlice;Bob\t\tFalse");

            // The editor lists the module's key files; the speakers of its open files are known.
            m_Plugin.CreatePanel(this);
            TranslatedStringKeyEditorForm editor = m_Plugin.GetTranslatedStringKeyEditorForm();
            Assert.NotNull(editor);
            TreeView tree = Find<TreeView>(editor);
            // The first root node holds the module's key files.
            Assert.Contains("Dialogs.lsb", tree.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));
            editor.CreateTranslatedStringKeyPanel(known);
            Assert.Equal(new[] { "Alice" }, m_Plugin.GetSpeakerList());

            TranslatedStringKeyProblemFinder finder = new TranslatedStringKeyProblemFinder(editor);
            finder.Show();
            List<string> problems = Refresh(finder);
            // The list is sorted before comparing, since its order is not what is tested.
            Assert.Equal(new[] { dialogs + "(bye)", dialogs + "(shout)" }, problems.OrderBy(p => p).ToArray());
            ToolStrip toolbar = Find<ToolStrip>(finder);
            // The filter buttons show their counts: one speakerless key and one key with an
            // invalid speaker.
            Assert.Contains(toolbar.Items.Cast<ToolStripItem>(), item => item.Text == "Speakerless Text (1)");
            Assert.Contains(toolbar.Items.Cast<ToolStripItem>(), item => item.Text == "Invalid Speakers (1)");

            // Turning the speakerless filter off hides that key, but keeps it.
            ToolStripButton speakerless = toolbar.Items.OfType<ToolStripButton>().Single(b => b.Text.StartsWith("Speakerless"));
            // Each click toggles the filter. The first click hides bye; the click below shows it
            // again.
            speakerless.PerformClick();
            Assert.Equal(new object[] { dialogs + "(shout)" }, Find<ListBox>(finder).Items.Cast<object>().Select(i => i.ToString()).ToArray());
            speakerless.PerformClick();

            // Double-clicking a problem opens its file in the editor at its key.
            ListBox list = Find<ListBox>(finder);
            // bye's row is found by its text, since the order of the list is not fixed.
            list.SelectedIndex = list.Items.Cast<object>().Select(i => i.ToString()).ToList().IndexOf(dialogs + "(bye)");
            // OnItemDoubleClick is private, so it is called by reflection with the list as sender.
            typeof(TranslatedStringKeyProblemFinder).GetMethod("OnItemDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(finder, new object[] { list, EventArgs.Empty });
            TranslatedStringKeyPanel panel = editor.CurrentPanel;
            Assert.Equal("Dialogs.lsb", panel.Text);
            DataGridViewCell current = Find<DataGridView>(panel).CurrentCell;
            Assert.Equal("bye", current.OwningRow.Cells["Key"].Value);
            Assert.Equal("Goodbye", current.OwningRow.Cells["Content"].Value);

            // Opening a file at a key does not change the panel.
            Assert.False(panel.Dirty);

            // Bob is known now that his file is open too; bye still names no speaker.
            Assert.Equal(new[] { dialogs + "(bye)" }, Refresh(finder).ToArray());

            // Its speaker comes in from a CSV file; the panel is then to be saved.
            string csv = Path.Combine(m_DataPath, "fix.csv");
            File.WriteAllText(csv, "bye,\"Goodbye, then\",Alice\n");
            panel.ImportFromCSV(csv);
            System.Data.DataRow bye = panel.GetTable().Rows.Find("bye");
            Assert.Equal("Alice", bye["Speaker"]);
            Assert.Equal("Goodbye, then", bye["Content"]);
            Assert.True(panel.Dirty);
            // A changed panel's title gets a trailing '*'.
            Assert.Equal("Dialogs.lsb*", panel.Text);
            finder.Dispose();
        }

        [Fact]
        public void ExportedStatsStringsShowInTheKeyEditorAndTheProblemFinder()
        {
            // Written as the stats exporter writes a table: into its sub category's folder.
            string weapons = Path.Combine(m_Localization, "Stats", "Weapon.lsb");
            // The Stats folder must exist before the writer saves into it.
            Directory.CreateDirectory(Path.GetDirectoryName(weapons));
            MTranslatedStringTable table = new MTranslatedStringTable();
            table.EditTranslatedString("hBlade", "A sharp blade");
            MObjectVisitor writer = new MObjectVisitor();
            // The table is visited by a writer set to IO_WRITE and then saved to the file. Save
            // returns true on success.
            writer.SetIOType(EIOType.IO_WRITE);
            table.Visit(writer);
            Assert.True(writer.Save(weapons));

            m_Plugin.CreatePanel(this);
            TranslatedStringKeyEditorForm editor = m_Plugin.GetTranslatedStringKeyEditorForm();
            // Subfolders show as tree nodes: Stats under the first root node, and Weapon.lsb under
            // Stats. A file node's Tag holds its path.
            TreeNode stats = Find<TreeView>(editor).Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.Text == "Stats");
            TreeNode file = stats.Nodes.Cast<TreeNode>().Single(n => n.Text == "Weapon.lsb");
            editor.CreateTranslatedStringKeyPanel((string)file.Tag);
            Assert.Equal("A sharp blade", editor.CurrentPanel.GetTable().Rows.Find("hBlade")["Content"]);

            // A stats string names no speaker.
            TranslatedStringKeyProblemFinder finder = new TranslatedStringKeyProblemFinder(editor);
            finder.Show();
            // The only problem listed is hBlade, shown with its full path.
            Assert.Equal(new[] { weapons + "(hBlade)" }, Refresh(finder).ToArray());
            finder.Dispose();
        }
    }
}
