/*
 * Drives the texture atlas editor through its own tool strip items and file dialogs, as a user
 * would, and checks what it saves by opening the file again in a fresh run. NewRun rebuilds the
 * framework parts, the service manager and the plugin. Editor() opens an editor from the current
 * plugin. Item, Entries and Click find controls by name and answer the dialogs that clicks open.
 * The framework settings the runs change are captured on construction and put back in Dispose,
 * along with the temporary folder the images and atlases are written to.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AlnoTix;
using DortaLor;
using Glasses;
using Xunit;

namespace Editor.Tests
{
    /// <summary>
    /// Tools > Texture atlas editor... in runs brought up as GlassesApp.Start brings them up (its
    /// framework parts, the plugin service and the plugin of InitPlugins). The plugin's Start binds
    /// its menu item to the WPF window, which Mono can't load, so the editor opens as the item's
    /// click opens it; the editor's buttons and menu items are clicked and its file dialogs
    /// answered.
    /// </summary>
    [Collection("AlnoTix framework")]
    public class TextureAtlasEditorTests : IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body, so the m_Old* fields hold the
        /// framework's settings from before NewRun changes them.
        /// </summary>
        readonly string m_Root = Path.Combine(Path.GetTempPath(), "atlas-" + Guid.NewGuid().ToString("N"));
        readonly ServiceManager m_OldServices = ToolFramework.Instance.ServiceManagerInstance;
        readonly string m_OldGameDataPath = ToolFramework.Instance.GameDataPath;
        readonly string m_OldEditorDataPath = ToolFramework.Instance.EditorDataPath;
        readonly string m_OldEngineDataPath = ls.Globals.GameDataPath;
        /// <summary>
        /// Editors from every run are kept here, so Dispose can dispose all of them, including
        /// editors of runs that NewRun replaced.
        /// </summary>
        readonly List<Form> m_Editors = new List<Form>();
        TextureAtlasPlugin m_Plugin;

        public TextureAtlasEditorTests()
        {
            Directory.CreateDirectory(m_Root);
            NewRun();
        }

        public void Dispose()
        {
            // Editors are disposed before the old services and paths are restored.
            m_Editors.ForEach(editor => editor.Dispose());
            ToolFramework.Instance.ServiceManagerInstance = m_OldServices;
            ToolFramework.Instance.GameDataPath = m_OldGameDataPath;
            ToolFramework.Instance.EditorDataPath = m_OldEditorDataPath;
            ls.Globals.GameDataPath = m_OldEngineDataPath;
            Directory.Delete(m_Root, true);
        }

        /// <summary>
        /// Each call sets up a run from scratch: fresh framework parts, a new service manager
        /// holding only a plugin service, and a new plugin in m_Plugin. Editors opened afterwards
        /// belong to the new run.
        /// </summary>
        void NewRun()
        {
            GlassesStart.SetFrameworkParts();
            ToolFramework.Instance.ServiceManagerInstance = new ServiceManager();
            PluginService plugins = new PluginService();
            ToolFramework.Instance.ServiceManagerInstance.AddService(plugins);
            plugins.AddPlugin(m_Plugin = new TextureAtlasPlugin());
        }

        TextureAtlasEditorForm Editor()
        {
            // ShowEditor is called with no sender, as a click of the menu item would call it. The
            // newest dialog of the plugin is taken to be the editor it opened.
            m_Plugin.ShowEditor(null, EventArgs.Empty);
            m_Editors.Add(m_Plugin.GetDialogs().Last());
            return m_Plugin.GetDialogs().Last();
        }

        /// <summary>
        /// Looks the item up by Name among all items of the form's tool strips, nested drop-down
        /// items included. Single throws if no item, or more than one item, has that name.
        /// </summary>
        static ToolStripItem Item(Form editor, string name)
        {
            return Items(editor.Controls.OfType<ToolStrip>().SelectMany(strip => strip.Items.Cast<ToolStripItem>())).Single(item => item.Name == name);
        }

        static IEnumerable<ToolStripItem> Items(IEnumerable<ToolStripItem> items)
        {
            // Flattens depth first: each menu item's drop-down items come, recursively, before the
            // item itself. Items that are not ToolStripMenuItem contribute only themselves.
            return items.SelectMany(item => Items((item as ToolStripMenuItem)?.DropDownItems.Cast<ToolStripItem>() ?? new ToolStripItem[0]).Concat(new[] { item }));
        }

        static ListBox Entries(Form editor)
        {
            // The entry list is in the EntryPanel of Panel1 of the form's direct child named
            // splitContainer. Because searchAllChildren is false, only direct children are
            // searched.
            return editor.Controls.Find("splitContainer", false).Cast<SplitContainer>().Single().Panel1.Controls.OfType<EntryPanel>().Single().GetListBox();
        }

        /// <summary>
        /// Clicks the item, answering the dialog it opens with the files (none: cancels).
        /// </summary>
        static void Click(ToolStripItem item, params string[] files)
        {
            ProjectPluginTests.Answering(open =>
            {
                if (files.Length == 0)
                {
                    open.DialogResult = DialogResult.Cancel;
                    return;
                }
                // The file name box is the last control whose type is exactly ComboBox, so
                // subclasses are skipped. One file is typed bare; several are typed as a quoted
                // list, e.g. two files give "\"a.png\" \"b.png\"".
                open.Controls.OfType<ComboBox>().Last(box => box.GetType() == typeof(ComboBox)).Text = files.Length == 1 ? files[0] : "\"" + string.Join("\" \"", files) + "\"";
                ((Button)open.AcceptButton).PerformClick();
            }, item.PerformClick);
        }

        /// <summary>
        /// Writes a solid 16x16 PNG into m_Root, so the pixels of an entry show which image it came
        /// from.
        /// </summary>
        string Image(string name, Color color)
        {
            string file = Path.Combine(m_Root, name + ".png");
            using (Bitmap image = new Bitmap(16, 16))
            {
                using (Graphics g = Graphics.FromImage(image))
                    g.Clear(color);
                image.Save(file, ImageFormat.Png);
            }
            return file;
        }

        [Fact]
        public void ANewAtlas_AddedToReplacedAndDeletedFrom_ShowsItsTexture_AndOpensInANewRun()
        {
            // The images have distinct colours. Bow is lime, the colour the preview is later
            // checked for after Bow replaces Sword.
            string sword = Image("Sword", Color.Red), shield = Image("Shield", Color.Blue), bow = Image("Bow", Color.Lime), atlas = Path.Combine(m_Root, "Icons.lsx");
            TextureAtlasEditorForm editor = Editor();
            ListBox entries = Entries(editor);
            Item(editor, "btnNew").PerformClick();
            // With the dialog cancelled, nothing is added, and because nothing has changed Save
            // stays disabled.
            Click(Item(editor, "btnAddEntries"));
            Assert.Empty(entries.Items);
            Assert.False(Item(editor, "btnSave").Enabled);

            Click(Item(editor, "btnAddEntries"), sword, shield);
            // An image of a name already there is listed once.
            Click(Item(editor, "btnAddEntries"), sword);
            // The entries are listed sorted by name, Shield before Sword, with no second Sword.
            Assert.Equal(new[] { "Shield", "Sword" }, entries.Items.Cast<string>());
            Assert.True(Item(editor, "btnSave").Enabled && Item(editor, "saveToolStripMenuItem").Enabled);
            // Closed with Yes to saving, and no file chosen: it stays open.
            ProjectPluginTests.Answering(open => open.DialogResult = open.Text == "Warning!" ? DialogResult.Yes : DialogResult.Cancel, editor.Close);
            Assert.True(editor.Visible);
            // Replace needs a selected entry.
            Assert.False(Item(editor, "btnReplace").Enabled);
            entries.SelectedItem = "Sword";
            Assert.True(Item(editor, "btnReplace").Enabled && Item(editor, "replaceEntryToolStripMenuItem").Enabled);
            Click(Item(editor, "btnReplace"), bow);
            // The selection is cleared first so that Shield is the only selected entry when the
            // delete runs.
            entries.ClearSelected();
            entries.SelectedItem = "Shield";
            // The delete asks for confirmation, which is answered OK.
            ProjectPluginTests.Answering(box => box.DialogResult = DialogResult.OK, Item(editor, "btnDeleteEntries").PerformClick);
            Click(Item(editor, "btnSave"), atlas);
            // Once the atlas is saved, Save is disabled until something changes again.
            Assert.False(Item(editor, "btnSave").Enabled);

            // The new run reads the atlas from disk, so what follows shows what was saved: Shield
            // deleted, Sword kept.
            NewRun();
            editor = Editor();
            Click(Item(editor, "btnOpen"), atlas);
            Assert.Equal(new[] { "Sword" }, Entries(editor).Items.Cast<string>());
            // The preview shows the atlas texture: Sword's cell holds the image that replaced its own.
            TextureAtlasPreviewPanel preview = editor.Controls.Find("splitContainer", false).Cast<SplitContainer>().Single().Panel2.Controls.OfType<TextureAtlasPreviewPanel>().Single();
            // m_Image is a private field read by reflection, so renaming it breaks this test.
            // Pixel (32, 32) is the point checked in Sword's cell.
            Bitmap shown = (Bitmap)typeof(TextureAtlasPreviewPanel).GetField("m_Image", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(preview);
            Assert.Equal(Color.Lime.ToArgb(), shown.GetPixel(32, 32).ToArgb());
            // Opened in a second editor too, it is only shown there.
            TextureAtlasEditorForm second = Editor();
            Click(Item(second, "btnOpen"), atlas);
            // An atlas already open in another editor opens here with *READONLY* at the start of
            // the title and with adding disabled.
            Assert.StartsWith("*READONLY*", second.Text);
            Assert.False(Item(second, "btnAddEntries").Enabled);
        }

        [Fact]
        public void AnEntryMovedToAnotherNewlySavedAtlas_IsInThatAtlasOnceBothAreSaved()
        {
            string first = Path.Combine(m_Root, "Weapons.lsx"), second = Path.Combine(m_Root, "Armour.lsx");
            TextureAtlasEditorForm from = Editor(), to = Editor();
            // Each editor makes, fills and saves its own atlas: Sword in Weapons.lsx, Helmet in
            // Armour.lsx.
            foreach (var atlas in new[] { Tuple.Create(from, first, Image("Sword", Color.Red)), Tuple.Create(to, second, Image("Helmet", Color.Blue)) })
            {
                Item(atlas.Item1, "btnNew").PerformClick();
                Click(Item(atlas.Item1, "btnAddEntries"), atlas.Item3);
                Click(Item(atlas.Item1, "btnSave"), atlas.Item2);
            }

            Entries(from).SelectedItem = "Sword";
            // While Armour.lsx is open in the editor "to", the editor "from" offers an item named
            // after that file. Clicking it moves the selected Sword there.
            Item(from, "Armour.lsx").PerformClick();
            // Both atlases are saved, since the move changes the source and the target.
            Item(from, "btnSave").PerformClick();
            Item(to, "btnSave").PerformClick();
            // Closed, the target is no longer offered.
            to.Close();
            Assert.DoesNotContain(Items(from.Controls.OfType<ToolStrip>().SelectMany(strip => strip.Items.Cast<ToolStripItem>())), item => item.Name == "Armour.lsx");

            NewRun();
            TextureAtlasEditorForm editor = Editor();
            // In a new run, Armour.lsx holds both entries, sorted, and Weapons.lsx holds none.
            Click(Item(editor, "btnOpen"), second);
            Assert.Equal(new[] { "Helmet", "Sword" }, Entries(editor).Items.Cast<string>());
            Click(Item(editor, "btnOpen"), first);
            Assert.Empty(Entries(editor).Items);
        }
    }
}
