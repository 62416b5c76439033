/*
 * Drives a real dialog editor window to check the EoC node kinds and game data. Each test gets a
 * fresh ServiceManager, a started DialogPlugin with the EoC imports and an open MMainDialogForm,
 * all torn down by Dispose. AddNode and AddNodeBelow add nodes by clicking the window's own menu,
 * Find walks the control tree to reach views, and Nodes lists the active dialog's nodes. The tests
 * cover property edits, structure validation, undo and redo, the options view's binding, and a
 * save and reload.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AlnoTix;
using AlreRio;
using EoCPlugin;
using Xunit;

namespace Editor.Tests
{
    /// <summary>
    /// The dialog editor as the editor's start joins it with the game: EoC's dialog game imports
    /// handed to the dialog plugin, the game's node kinds in the window's node menu, and the
    /// game's data on every node.
    /// </summary>
    [Collection("AlnoTix framework")]
    public class DialogGameImportsTests : IDisposable
    {
        private readonly string m_Folder;
        private readonly PluginService m_PluginService;
        private readonly DialogPlugin m_Plugin;
        private readonly MMainDialogForm m_Form;

        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets its own folder, services
        /// and window.
        /// </summary>
        public DialogGameImportsTests()
        {
            m_Folder = Path.Combine(Path.GetTempPath(), "eoc-dialog-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(m_Folder);
            ServiceManager serviceManager = new ServiceManager();
            // A new ServiceManager replaces the framework's, and the framework's message service
            // is added back to it first.
            ToolFramework.Instance.ServiceManagerInstance = serviceManager;
            serviceManager.AddService(ToolFramework.Instance.MessageService);
            m_PluginService = new PluginService();
            serviceManager.AddService(m_PluginService);
            // The game imports are handed over before the plugin is created and started. The tests
            // rely on this order for the editor opened below to offer the EoC node kinds.
            DialogPlugin.SetGameImports(EoCPluginClass.GetDialogGameImports());
            m_Plugin = new DialogPlugin();
            m_PluginService.AddPlugin(m_Plugin);
            m_PluginService.Start();
            m_Plugin.CreateDialogEditorInstance(false);
            // The last MMainDialogForm in Application.OpenForms is the one
            // CreateDialogEditorInstance just opened.
            m_Form = Application.OpenForms.OfType<MMainDialogForm>().Last();
        }

        public void Dispose()
        {
            m_PluginService.RemovePlugin(m_Plugin);
            // An IOException during cleanup is ignored, so a file still held open does not fail
            // the test.
            try { Directory.Delete(m_Folder, true); } catch (IOException) { }
        }

        /// <summary>Clicks the node kind in the window's "add node" menu, below the selected node.</summary>
        private MDialogNode AddNode(string kind)
        {
            // The UUIDs recorded before the click identify the added node, and Single fails if the
            // click added none or more than one.
            HashSet<string> before = new HashSet<string>(Nodes().Select(n => n.Properties.UUID));
            // The menu is a private field of the form, reached by reflection. Its items are named
            // after node kinds.
            ToolStripMenuItem addMenu = (ToolStripMenuItem)typeof(MMainDialogForm).GetField("addNodeToolStripMenuItem", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(m_Form);
            addMenu.DropDownItems.OfType<ToolStripMenuItem>().First(i => i.Name == kind).PerformClick();
            return Nodes().Single(n => !before.Contains(n.Properties.UUID));
        }

        private MDialogNode AddNodeBelow(MDialogNode parent, string kind)
        {
            ((MDialogNodeGraph)Find(m_Form, typeof(MDialogNodeGraph))).SelectNodes(new List<NodeGraph.Node> { parent });
            return AddNode(kind);
        }

        private static Control Find(Control parent, Type type, string name = null)
        {
            foreach (Control child in parent.Controls)
            {
                // The search is depth-first and returns the first control of the given type, and
                // of the given name when one is passed. Each child is tested before its own
                // children.
                Control found = type.IsInstanceOfType(child) && (name == null || child.Name == name) ? child : Find(child, type, name);
                if (found != null)
                    return found;
            }
            return null;
        }

        private List<MDialogNode> Nodes()
        {
            List<MDialogNode> nodes = new List<MDialogNode>();
            m_Form.ActiveDialog.GetNodes(nodes);
            return nodes;
        }

        [Fact]
        public void GameNodeKindsJoinTheEditorAndAPopNodeChecksItsCount()
        {
            MDialogNode greeting = AddNode("TagGreeting");
            MDialogNode pop = AddNodeBelow(greeting, "Pop");

            Assert.IsType<MPopNode>(pop);
            MPopProperties properties = (MPopProperties)pop.Properties;
            // A new Pop node starts with ConstructionInfo "Pop" and a count of 1, which passes the
            // structure check.
            Assert.Equal("Pop", properties.ConstructionInfo);
            Assert.Equal(1, properties.PopCount);
            List<string> children = new List<string>();
            greeting.Properties.GetChildren(children);
            Assert.Equal(new[] { pop.Properties.UUID }, children);
            Assert.True(m_Form.ActiveDialog.IsStructureValid());

            properties.PopCount = 0;
            // A count of 0 makes the node's own check return a message and turns the whole dialog
            // invalid.
            Assert.Equal("Invalid pop count 0", properties.EvaluateStructure());
            Assert.False(m_Form.ActiveDialog.IsStructureValid());

            // The count's change is one step: undone, then redone, and no step of its own.
            m_Form.CommandQueue.Undo();
            Assert.Equal(1, properties.PopCount);
            m_Form.CommandQueue.Redo();
            Assert.Equal(0, properties.PopCount);
        }

        [Fact]
        public void GameOptionsViewShowsAndEditsTheSelectedNodesGameData()
        {
            MDialogNode greeting = AddNode("TagGreeting");
            MDialogNode answer = AddNodeBelow(greeting, "TagAnswer");
            MEoCGameData data = (MEoCGameData)greeting.Properties.GameData;
            data.SoundEvent = "VO_Greeting";

            ((MDialogNodeGraph)Find(m_Form, typeof(MDialogNodeGraph))).SelectNodes(new List<NodeGraph.Node> { greeting });
            MEOCGameOptionsEditComponent view = (MEOCGameOptionsEditComponent)Find(m_Form, typeof(MEOCGameOptionsEditComponent));
            TextBox soundEvent = (TextBox)Find(view, typeof(TextBox), "m_SoundEvent");
            Assert.Equal("VO_Greeting", soundEvent.Text);

            // Setting the text box writes straight through to the selected node's data. The
            // answer's data is a separate object and keeps its empty default.
            soundEvent.Text = "VO_Other";
            Assert.Equal("VO_Other", data.SoundEvent);
            Assert.Equal("", ((MEoCGameData)answer.Properties.GameData).SoundEvent);
        }

        [Fact]
        public void NodesCarryTheGameDataWhichChecksEmotionsAndLookAts()
        {
            MDialogNode greeting = AddNode("TagGreeting");
            MEoCGameData data = Assert.IsType<MEoCGameData>(greeting.Properties.GameData);
            List<string> changes = new List<string>();
            data.DialogPropertyChanged += (sender, e) => changes.Add(e.PropertyName);

            data.SoundEvent = "VO_Greeting";
            MLookAtCollection lookAts = new MLookAtCollection();
            lookAts.Speakers = new List<MLookAt> { new MLookAt { m_Source = 0, m_Target = 1 } };
            data.LookAtCollection = lookAts;
            data.Emotion = 7;

            Assert.Equal("VO_Greeting", data.SoundEvent);
            Assert.Equal(lookAts, data.LookAtCollection);
            // DialogPropertyChanged reports each property by name, in the order the properties
            // were set.
            Assert.Equal(new[] { "SoundEvent", "LookAtCollection", "Emotion" }, changes);
            // An Emotion of 7 is rejected by the data's own check and makes the dialog invalid,
            // while 2 is accepted.
            Assert.Equal("Invalid Emotion!", data.EvaluateStructure());
            Assert.False(m_Form.ActiveDialog.IsStructureValid());
            data.Emotion = 2;
            Assert.True(m_Form.ActiveDialog.IsStructureValid());
        }

        [Fact]
        public void SavedDialogKeepsTheGameNodesAndTheirGameData()
        {
            MDialogNode greeting = AddNode("TagGreeting");
            MDialogNode dual = AddNodeBelow(greeting, "DualDialog");
            ((MDualDialogProperties)dual.Properties).DualDialog = "Other";
            MDialogNode pop = AddNodeBelow(dual, "Pop");
            ((MPopProperties)pop.Properties).PopCount = 3;
            MEoCGameData data = (MEoCGameData)greeting.Properties.GameData;
            data.SoundEvent = "VO_Greeting";
            data.Emotion = 2;
            string file = Path.Combine(m_Folder, "dual.lsj");

            Assert.True(m_Form.ActiveDialog.SaveToFile(file, false, false));
            // The saved file is reopened as a separate dialog, and nodes are looked up by UUID,
            // which the save keeps.
            IDialog loaded = m_Form.Interface.CreateDialogInstanceFrom(file, true);

            Assert.Equal("Other", ((MDualDialogProperties)loaded.GetNodeByUUID(dual.Properties.UUID).Properties).DualDialog);
            Assert.Equal(3, ((MPopProperties)loaded.GetNodeByUUID(pop.Properties.UUID).Properties).PopCount);
            MEoCGameData reopened = (MEoCGameData)loaded.GetNodeByUUID(greeting.Properties.UUID).Properties.GameData;
            Assert.Equal("VO_Greeting", reopened.SoundEvent);
            Assert.Equal(2, reopened.Emotion);
        }
    }
}
