/*
 * Tests the keyword editor window: opening a keyword dialog .lsx file, editing and reordering its
 * texts, deleting texts and nodes, saving, and reading the file back. Each test starts from a
 * fresh service manager with message, toolbar and save services, makes sure a game exists, starts
 * a KeywordPluginClass and writes KeywordFile to a unique temp folder. Private methods and fields
 * of the plugin and forms are reached by reflection through Call and Field. Renaming one of those
 * members therefore breaks these tests only when they run. Every window opened is recorded so
 * Dispose can dispose it before the folder is deleted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AlnoTix;
using KeywordPlugin;
using Xunit;

namespace Editor.Tests
{
    /// <summary>
    /// The keyword editor opens a keyword dialog file, edits its texts and saves it.
    /// </summary>
    [Collection("AlnoTix framework")]
    public class KeywordTests : IDisposable
    {
        /// <summary>
        /// Root has IsVoiced True and two nodes. Greeting has a displayed text and two texts: "Well
        /// met.", and a second text with two Line attributes read back as the lines "Go away." and
        /// "Now.". Farewell has no texts. The tests depend on this order and content.
        /// </summary>
        private const string KeywordFile =
            "<save><region id=\"KeywordDialog\"><node id=\"root\"><attribute id=\"IsVoiced\" value=\"True\" /><children>" +
            "<node id=\"KeywordNode\"><attribute id=\"Name\" value=\"Greeting\" /><attribute id=\"DisplayedText\" value=\"Hello\" /><children>" +
            "<node id=\"KeywordText\"><attribute id=\"Line\" value=\"Well met.\" /></node>" +
            "<node id=\"KeywordText\"><attribute id=\"Line\" value=\"Go away.\" /><attribute id=\"Line\" value=\"Now.\" /></node>" +
            "</children></node>" +
            "<node id=\"KeywordNode\"><attribute id=\"Name\" value=\"Farewell\" /></node>" +
            "</children></node></region></save>";

        private readonly string m_Folder;
        private readonly string m_File;
        private readonly KeywordPluginClass m_Plugin;
        /// <summary>
        /// Every keyword window the tests open, kept so Dispose can release them.
        /// </summary>
        private readonly List<KeywordMainForm> m_Forms = new List<KeywordMainForm>();

        public KeywordTests()
        {
            ServiceManager serviceManager = new ServiceManager();
            ToolFramework.Instance.ServiceManagerInstance = serviceManager;
            serviceManager.AddService(ToolFramework.Instance.MessageService);
            serviceManager.AddService(new ToolBarService());
            serviceManager.AddService(new SaveService());
            // The game hub registers itself as the framework's game, which every game plugin listens to.
            if (ToolFramework.Instance.Game == null)
            {
                // The object is made only for what its constructor does; the reference is
                // discarded.
                new EoCPlugin.EoCPluginClass();
            }
            m_Plugin = new KeywordPluginClass();
            // The test stops here if the plugin fails to start; every test opens windows through
            // this started plugin.
            Assert.True(m_Plugin.Start());
            m_Folder = Path.Combine(Path.GetTempPath(), "keywords-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(m_Folder);
            m_File = Path.Combine(m_Folder, "Merchant.lsx");
            File.WriteAllText(m_File, KeywordFile);
        }

        public void Dispose()
        {
            foreach (KeywordMainForm form in m_Forms)
            {
                form.Dispose();
            }
            // Runs after the forms are disposed and removes the test file with its folder.
            Directory.Delete(m_Folder, true);
        }

        /// <summary>
        /// Finds a public or non-public instance method by name and invokes it. Overloads sharing
        /// the name make GetMethod throw AmbiguousMatchException, and a missing name makes the call
        /// throw NullReferenceException. Call(m_Plugin, "CreateKeywordPanel", null,
        /// EventArgs.Empty) passes { null, EventArgs.Empty }; Call(form, "DoOpenFile", m_File)
        /// passes { m_File }.
        /// </summary>
        private static object Call(object owner, string name, params object[] args)
        {
            return owner.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).Invoke(owner, args);
        }

        /// <summary>
        /// Reads a non-public instance field by name and casts it to T. Public fields are not found
        /// with these flags, and a wrong T throws InvalidCastException.
        /// </summary>
        private static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        /// <summary>A keyword window as the plugin's toolbar button opens it, with the test's file open.</summary>
        private KeywordMainForm Open()
        {
            // Runs the same handler the toolbar button runs. The new window is appended to the
            // plugin's m_Dialogs, so Last picks it even when a test has opened one before.
            Call(m_Plugin, "CreateKeywordPanel", null, EventArgs.Empty);
            KeywordMainForm form = (KeywordMainForm)Field<ArrayList>(m_Plugin, "m_Dialogs").Cast<object>().Last();
            m_Forms.Add(form);
            Call(form, "DoOpenFile", m_File);
            return form;
        }

        private static List<string> Lines(KeywordTextForm form)
        {
            // Skips the grid's trailing new-row placeholder and reads the first column of every
            // other row; for the second text of KeywordFile this gives "Go away.", "Now.".
            return form.GetTextGrid().Rows.Cast<DataGridViewRow>().Where(row => !row.IsNewRow).Select(row => (string)row.Cells[0].Value).ToList();
        }

        private static Button FormButton(KeywordTextForm form, string text)
        {
            // Looks only one level below the form's direct children; Single throws when no button,
            // or more than one button, carries that text.
            return form.Controls.Cast<Control>().SelectMany(c => c.Controls.Cast<Control>()).OfType<Button>().Single(b => b.Text == text);
        }

        /// <summary>
        /// As at start: the game hub, added to the plugins, joins the keyword editor with the
        /// game's keyword sources; started with the services, it puts its button on the tools bar.
        /// </summary>
        [Fact]
        public void TheHubJoinsTheKeywordEditorWhoseButtonOpensAWindowThatSaves()
        {
            // The services of the start that the keyword editor uses, without the one made by hand above.
            ServiceManager serviceManager = new ServiceManager();
            ToolFramework.Instance.ServiceManagerInstance = serviceManager;
            serviceManager.AddService(ToolFramework.Instance.MessageService);
            serviceManager.AddService(new ToolBarService());
            serviceManager.AddService(new SaveService());
            PluginService pluginService = new PluginService();
            serviceManager.AddService(pluginService);
            // Adding the game to the plugin service is what brings in the keyword plugin;
            // GetPlugin below confirms that it joined.
            pluginService.AddPlugin((EoCPlugin.EoCPluginClass)ToolFramework.Instance.Game);
            KeywordPluginClass joined = pluginService.GetPlugin<KeywordPluginClass>();
            Assert.NotNull(joined);
            // Starting the services is what puts the keyword button on the "Tools" strip read
            // next.
            serviceManager.StartServices();

            // The toolbar service keeps its strips in a private dictionary keyed by strip name.
            ToolStrip tools = Field<Dictionary<string, ToolStrip>>(serviceManager.GetService<ToolBarService>(), "m_ToolStrips")["Tools"];
            tools.Items.Cast<ToolStripItem>().Single(item => item.ToolTipText == "Keyword editor").PerformClick();
            // Single checks that the button click opened exactly one window.
            KeywordMainForm form = (KeywordMainForm)Field<ArrayList>(joined, "m_Dialogs").Cast<object>().Single();
            m_Forms.Add(form);
            // The form's manager field is named m_KeywordManger, and it must be set for the window
            // to reach the game's keyword sources.
            Assert.NotNull(Field<EoCPlugin.IKeywordManager>(form, "m_KeywordManger"));

            Call(form, "DoOpenFile", m_File);
            Field<TextBox>(form, "txtDisplayedKeyword").Text = "Good day";
            // Saves through the menu handler; the new displayed text must then appear as an
            // attribute value in the file on disk.
            Call(form, "OnTsmiSaveClick", null, EventArgs.Empty);
            Assert.Contains("value=\"Good day\"", File.ReadAllText(m_File));
        }

        [Fact]
        public void EditedTextsAndNodeAreSavedToTheFileAndReadBack()
        {
            KeywordMainForm form = Open();
            List<KeywordTextForm> texts = Field<List<KeywordTextForm>>(form, "m_TextForms");
            // Before any edit, the first text holds the single line "Well met.".
            Assert.Equal(new[] { "Well met." }, Lines(texts[0]));

            Field<TextBox>(form, "txtDisplayedKeyword").Text = "Hello there";
            // The first text moves below the second; the edit of its line is still open when saving.
            FormButton(texts[0], "Down").PerformClick();
            // After the move, texts[1] is the text that was first, so m_TextForms is reordered to
            // match the view.
            DataGridView grid = texts[1].GetTextGrid();
            grid.CurrentCell = grid.Rows[0].Cells[0];
            grid.BeginEdit(false);
            grid.EditingControl.Text = "Well met, traveller.";
            // The edits so far have scheduled a save, held in m_SaveTask; saving through the menu
            // clears it.
            Assert.NotNull(Field<object>(form, "m_SaveTask"));
            Call(form, "OnTsmiSaveClick", null, EventArgs.Empty);
            Assert.Null(Field<object>(form, "m_SaveTask"));

            KeywordMainForm reopened = Open();
            List<KeywordTextForm> read = Field<List<KeywordTextForm>>(reopened, "m_TextForms");
            // Reading the file back shows the move was written: "Go away."/"Now." now comes first,
            // and the line edit still open at save time was kept.
            Assert.Equal(2, read.Count);
            Assert.Equal(new[] { "Go away.", "Now." }, Lines(read[0]));
            Assert.Equal(new[] { "Well met, traveller." }, Lines(read[1]));
            Assert.Equal("Hello there", Field<TextBox>(reopened, "txtDisplayedKeyword").Text);
            // The checkbox comes from the root's IsVoiced attribute, which saving keeps as True.
            Assert.True(Field<CheckBox>(reopened, "cbVoice").Checked);
            TreeView tree = Field<TreeView>(reopened, "m_DialogTextEditor");
            Assert.Equal(new[] { "Greeting", "Farewell" }, tree.Nodes.Cast<TreeNode>().Select(n => n.Text));
        }

        [Fact]
        public void AnActionLineWithoutParenthesesOpensInTheVisualEditorAndIsKeptAsTyped()
        {
            KeywordMainForm form = Open();
            ScintillaNET.Scintilla actions = Field<ScintillaNET.Scintilla>(form, "scGlobalActions");
            // The action has no parentheses, which the visual editor must accept and leave
            // unchanged.
            actions.Text = "ACTION SetFlag";

            // The visual editor is modal: its OK is pressed once it shows.
            ModalLoops.UseUpEnded();
            using (Timer timer = new Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    // Waits for a visible visual editor; the timer is stopped before OK is
                    // pressed, so OK is pressed only once.
                    EoCPlugin.KeywordVisualScriptEditor editor = Application.OpenForms.OfType<EoCPlugin.KeywordVisualScriptEditor>().FirstOrDefault(f => f.Visible);
                    if (editor != null)
                    {
                        timer.Stop();
                        ((Button)editor.AcceptButton).PerformClick();
                    }
                };
                timer.Start();
                // Returns only after the editor closes, which is why the timer's tick does the
                // clicking.
                Call(form, "OnBtnEditVisualActionsClick", null, EventArgs.Empty);
            }
            Assert.Equal("ACTION SetFlag", actions.Text);
        }

        [Fact]
        public unsafe void TextsAndNodesStayAtTheEndsAndDeletedOnesLeaveDialogAndTree()
        {
            KeywordMainForm form = Open();
            List<KeywordTextForm> texts = Field<List<KeywordTextForm>>(form, "m_TextForms");
            KeywordTextForm first = texts[0], last = texts[1];
            // Moving the first text up and the last text down change nothing: the order stays the
            // same and no save is scheduled.
            form.MoveUp(first);
            form.MoveDown(last);
            Assert.Same(first, texts[0]);
            Assert.Same(last, texts[1]);
            Assert.Null(Field<object>(form, "m_SaveTask"));

            eoc.KeywordDialog* dialog = form.GetDialog();
            // Nodes are native pointers read by index, so the moves below are checked by comparing
            // pointers.
            eoc.KeywordNode* greeting = eoc.KeywordDialog.GetNode(dialog, 0);
            eoc.KeywordNode* farewell = eoc.KeywordDialog.GetNode(dialog, 1);
            // As with the texts, moving the first node up and the last node down are no-ops. Down
            // and then up moves Greeting to index 1 and back, restoring Greeting, Farewell.
            KeywordDialogExtension.MoveNodeUp(dialog, greeting);
            KeywordDialogExtension.MoveNodeDown(dialog, farewell);
            Assert.True(eoc.KeywordDialog.GetNode(dialog, 0) == greeting);
            KeywordDialogExtension.MoveNodeDown(dialog, greeting);
            Assert.True(eoc.KeywordDialog.GetNode(dialog, 1) == greeting);
            KeywordDialogExtension.MoveNodeUp(dialog, greeting);

            // Deleting a text through its form's button removes it from the node, the view and the tree.
            FormButton(first, "Delete").PerformClick();
            Assert.Equal(new[] { last }, texts);
            Assert.Equal(1, eoc.KeywordNode.GetTextCount(greeting));
            TreeView tree = Field<TreeView>(form, "m_DialogTextEditor");
            // The remaining text appears under Greeting in the tree as number 1 with its first
            // line.
            Assert.Equal(new[] { "1: Go away." }, tree.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));

            // Deleting the shown node shows the node that takes its place.
            Call(form, "OnTsmiDeleteClick", null, EventArgs.Empty);
            Assert.Equal(new[] { "Farewell" }, tree.Nodes.Cast<TreeNode>().Select(n => n.Text));
            // The id label is updated to the node that is now shown.
            Assert.Equal("Farewell", Field<Label>(form, "idLabel").Text);
            Assert.Equal(1, eoc.KeywordDialog.GetNodeCount(dialog));
        }
    }
}
