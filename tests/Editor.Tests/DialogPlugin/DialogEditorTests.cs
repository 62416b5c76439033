/*
 * Drives the dialog plugin's editor window the way a user would, through menu clicks, simulated
 * mouse and key events and property-grid writes. It checks the nodes, connections and Jumps this
 * makes, together with undo and redo, saving and reopening, templates, import, copy and paste, and
 * playing the dialog. The constructor registers the message, plugin and tick services, hands the
 * plugin a TestDialogGameImports that answers every folder request with a fresh temp folder,
 * starts the plugin and opens one editor window whose node graph the tests use. Many steps reach
 * non-public fields and methods by name through reflection, so renaming any of them breaks these
 * tests. SaveAndReopen, Play and Tick chain a save, a reopen through CreateOrSwitchToDialogEditor
 * and a play window, with Tick standing in for the editor's update loop.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using AlnoTix;
using AlreRio;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Editor.Tests
{
    /// <summary>
    /// The game's side of the dialog plugin for the tests: no flag categories of its own, no
    /// speaker groups, dialogs in a temporary folder.
    /// </summary>
    internal class TestDialogGameImports : IDialogGameImports
    {
        /// <summary>
        /// Every directory and path question below is answered with this one folder, so saves,
        /// variables and script flags all land in the test's temp folder.
        /// </summary>
        private readonly string m_Folder;

        public TestDialogGameImports(string folder) { m_Folder = folder; }

        public bool IsReadOnly() { return false; }
        public string GetDefaultDialogDirectory() { return m_Folder; }
        public string GetDefaultDialogDirectory(string mod) { return m_Folder; }
        public string GetDialogVariablePath() { return m_Folder; }
        public string GetScriptFlagPath() { return m_Folder; }
        /// <summary>
        /// Reports exactly one dialog category; the flag-category, extension and format lists are
        /// left empty.
        /// </summary>
        public void GetDialogCategories(List<string> out_Categories) { out_Categories.Add("Generic NPC Dialog"); }
        public void GetDialogFlagCategories(List<MFlagDescription> out_Categories) { }
        public void GetSupportedDialogFileExtensions(List<string> out_fileFormats) { }
        public void GetSupportedDialogFileFormats(List<string> out_fileFormats) { }
        public float GetDefaultNodeWaitTime() { return 1.5f; }
        public MGameOptionsEditComponent GetGameOptionsEditComponent() { return null; }
        public IGameDataObject CreateGameOptionsObject() { return null; }
        public void DestroyGameOptionsObject(IGameDataObject ob) { }
        /// <summary>
        /// Loading and saving speaker groups both report success without touching the list.
        /// </summary>
        public bool LoadSpeakerGroups(List<MSpeakerGroup> out_groups) { return true; }
        public bool SaveSpeakerGroups(List<MSpeakerGroup> groups) { return true; }
        public void GetSpeakerLocations(ValueType token, List<string> out_Speakers) { }
        public void GetAvailableTags(List<string> out_tags) { }
        public void SetSpeakerTag(int speakerIndex, string tag) { }
        public void ClearSpeakerTag(int speakerIndex, string tag) { }
        public void ClearSpeakerTags() { }
        /// <summary>
        /// A new, empty flag collection on every call.
        /// </summary>
        public MFlagCollection GetVariableCollection(IDialog dialog) { return new MFlagCollection(); }
        public void GetTagsCollection(IDialog dialog, List<MTag> out_tags) { }
        public void ResetDialogVariables() { }
        public void SavedDialogTo(string path, bool success) { }
        public void OnMetricsGatheringStarted(MMetricsOptions options) { }
        public void OnMetricsGatheringCanceled(MMetricsOptions options) { }
        public void Shutdown(DialogPlugin plugin) { }
    }

    /// <summary>
    /// The dialog editor window as the plugin opens it: nodes added through its node menu, with
    /// undo/redo, auto-layout, validation and a save/open round trip.
    /// </summary>
    [Collection("AlnoTix framework")]
    public class DialogEditorTests : IDisposable
    {
        private readonly string m_Folder;
        private readonly PluginService m_PluginService;
        private readonly DialogPlugin m_Plugin;
        private readonly MMainDialogForm m_Form;
        private readonly MDialogNodeGraph m_Graph;
        /// <summary>
        /// Set only by tests that reopen a saved file; Dispose removes this plugin when it is not
        /// null.
        /// </summary>
        private VCPlugin.VersionControlPlugin m_VersionControl;
        /// <summary>
        /// The framework configuration from before a test replaced it; Dispose puts it back.
        /// </summary>
        private Configuration m_OldConfiguration;

        public DialogEditorTests()
        {
            // xUnit makes a new instance of this class for each test, so each test gets its own
            // folder.
            m_Folder = Path.Combine(Path.GetTempPath(), "dialog-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(m_Folder);
            // As the editor's start does: game imports first, then the plugin into the plugin service.
            ServiceManager serviceManager = new ServiceManager();
            ToolFramework.Instance.ServiceManagerInstance = serviceManager;
            serviceManager.AddService(ToolFramework.Instance.MessageService);
            m_PluginService = new PluginService();
            serviceManager.AddService(m_PluginService);
            serviceManager.AddService(new TickService());
            // The game imports have to be set before the plugin is constructed and added.
            DialogPlugin.SetGameImports(new TestDialogGameImports(m_Folder));
            m_Plugin = new DialogPlugin();
            m_PluginService.AddPlugin(m_Plugin);
            m_PluginService.Start();
            m_Plugin.CreateDialogEditorInstance(false);
            // The newest editor window is taken to be the last MMainDialogForm in the open-forms
            // list.
            m_Form = Application.OpenForms.OfType<MMainDialogForm>().Last();
            m_Graph = Find<MDialogNodeGraph>(m_Form);
        }

        public void Dispose()
        {
            if (m_VersionControl != null)
            {
                m_PluginService.RemovePlugin(m_VersionControl);
                m_VersionControl.Dispose();
                ToolFramework.Instance.Configuration = m_OldConfiguration;
            }
            m_PluginService.RemovePlugin(m_Plugin);
            // Cleanup is best-effort: a folder that can't be deleted doesn't fail the test.
            try { Directory.Delete(m_Folder, true); } catch (IOException) { }
        }

        /// <summary>
        /// Depth-first search: each child is tested itself and then its whole subtree before the
        /// next sibling. Gives the first match, or null when there is none.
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

        private static ToolStripMenuItem MenuItem(MMainDialogForm form, string field)
        {
            // Reads a private field by name; a wrong name makes GetField return null and the
            // GetValue call then throw.
            return (ToolStripMenuItem)typeof(MMainDialogForm).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        /// <summary>
        /// Clicks the node kind in the window's "add node" menu, then the target node in the graph
        /// if one is given (a Jump's); the new node is selected.
        /// </summary>
        private MDialogNode AddNode(string kind, MDialogNode target = null)
        {
            // The UUIDs from before the click let the new node be found afterwards. Single throws
            // if the click added no node or more than one.
            HashSet<string> before = new HashSet<string>(Nodes().Select(n => n.Properties.UUID));
            ToolStripMenuItem addMenu = MenuItem(m_Form, "addNodeToolStripMenuItem");
            // The kind is matched against the menu item's Name, not its visible text.
            ToolStripMenuItem item = addMenu.DropDownItems.OfType<ToolStripMenuItem>().First(i => i.Name == kind);
            item.PerformClick();
            // A Jump stays waiting after the menu click until its target is clicked, so the click
            // on the target has to come before the lookup below.
            if (target != null)
                Click(m_Graph, target);
            return Nodes().Single(n => !before.Contains(n.Properties.UUID));
        }

        /// <summary>A left click in the graph on the middle of the node, where it is drawn.</summary>
        private static void Click(MDialogNodeGraph graph, MDialogNode node)
        {
            // Refresh and Update repaint the graph at once, so the node's Bounds hold where it is
            // drawn now.
            graph.Refresh();
            graph.Update();
            // The middle of the node in graph coordinates: bounds at (100, 40), 80 wide and 20
            // high give (140, 50). The graph's private transform matrix then turns this into
            // control pixels, so pan and zoom are taken into account.
            PointF[] at = { new PointF(node.Bounds.X + node.Bounds.Width / 2, node.Bounds.Y + node.Bounds.Height / 2) };
            ((System.Drawing.Drawing2D.Matrix)typeof(NodeGraph.NodeGraph).GetField("m_TransformMatrix", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(graph)).TransformPoints(at);
            // There is no real mouse, so the protected OnMouseDown is invoked directly; the point
            // is truncated to whole pixels.
            typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(graph, new object[] { new MouseEventArgs(MouseButtons.Left, 1, (int)at[0].X, (int)at[0].Y, 0) });
        }

        private List<MDialogNode> Nodes()
        {
            List<MDialogNode> nodes = new List<MDialogNode>();
            m_Form.ActiveDialog.GetNodes(nodes);
            return nodes;
        }

        private static List<string> Children(MDialogNode node)
        {
            List<string> children = new List<string>();
            // Children are given as UUIDs, which is what the tests compare.
            node.Properties.GetChildren(children);
            return children;
        }

        private MDialogNode Select(MDialogNode node)
        {
            // Only this node is selected, so the next AddNode attaches its new node under it.
            m_Graph.SelectNodes(new List<NodeGraph.Node> { node });
            return node;
        }

        [Fact]
        public void NodesAndConnectionsAreAddedWithUndoAndRedo()
        {
            MDialogNode greeting = AddNode("TagGreeting");
            Select(greeting);
            MDialogNode question = AddNode("TagQuestion");

            Assert.Equal(2, Nodes().Count);
            // A node added while another is selected is connected to it as its child.
            Assert.Equal(new[] { question.Properties.UUID }, Children(greeting));

            // One Undo removes both the node and its connection, including from the graph.
            m_Form.CommandQueue.Undo();
            Assert.Single(Nodes());
            Assert.Empty(Children(greeting));
            Assert.Single(m_Graph.Nodes);

            m_Form.CommandQueue.Redo();
            Assert.Equal(2, Nodes().Count);
            // After Redo the node is looked up again by UUID, and its first parent is checked to
            // be the original greeting object.
            MDialogNode readded = m_Form.ActiveDialog.GetNodeByUUID(question.Properties.UUID);
            Assert.NotNull(readded);
            Assert.Equal(new[] { readded.Properties.UUID }, Children(greeting));
            Assert.Same(greeting, readded.FirstParent);
        }

        [Fact]
        public void RemovedConnectionComesBackOnUndo()
        {
            MDialogNode greeting = AddNode("TagGreeting");
            Select(greeting);
            MDialogNode question = AddNode("TagQuestion");
            NodeGraph.NodeConnection connection = question.GetInput(0).Connections.First();

            // The graph is disconnected first and the command is queued afterwards, only for the
            // history; the asserts show Undo reconnecting and Redo disconnecting again.
            m_Graph.Disconnect(connection);
            m_Form.CommandQueue.AddToQueue(new MNodeConnectionCommand(m_Graph, connection, true));
            Assert.Empty(Children(greeting));

            m_Form.CommandQueue.Undo();
            Assert.Equal(new[] { question.Properties.UUID }, Children(greeting));
            m_Form.CommandQueue.Redo();
            Assert.Empty(Children(greeting));
        }

        [Fact]
        public void AutoLayoutPlacesChildrenInTheRowBelowAndIsUndoable()
        {
            MDialogNode greeting = AddNode("TagGreeting");
            Select(greeting);
            MDialogNode first = AddNode("TagAnswer");
            Select(greeting);
            MDialogNode second = AddNode("TagAnswer");
            // Both answers are put on the same spot, so the layout has to separate them.
            first.Location = new PointF(900, 900);
            second.Location = new PointF(900, 900);

            MenuItem(m_Form, "relayoutNodesToolStripMenuItem").PerformClick();

            // Children go to a row below the parent, side by side on one Y. The leftmost child is
            // aligned with the parent's X.
            Assert.True(first.Location.Y > greeting.Location.Y);
            Assert.Equal(first.Location.Y, second.Location.Y);
            Assert.NotEqual(first.Location.X, second.Location.X);
            Assert.Equal(greeting.Location.X, Math.Min(first.Location.X, second.Location.X));

            // The whole layout is one step: a single Undo puts both answers back at (900, 900).
            m_Form.CommandQueue.Undo();
            Assert.Equal(new PointF(900, 900), first.Location);
            Assert.Equal(new PointF(900, 900), second.Location);
        }

        /// <summary>
        /// Add Node > Jump under an answer waits for the node clicked next; a click on the greeting
        /// makes it a Jump to the greeting, added in one step, valid, saved and reopened (from a
        /// file that holds it before its target).
        /// </summary>
        [Fact]
        public void AJumpAddedFromTheMenuJumpsToTheNodeClickedNext()
        {
            MDialogNode greeting = AddNode("TagGreeting");
            Select(greeting);
            MDialogNode answer = AddNode("TagAnswer");
            Select(answer);
            MDialogNode jump = AddNode("Jump", greeting);

            Assert.Same(greeting, ((MNodeJumpProperties)jump.Properties).JumpTarget);
            Assert.Equal("Jump to " + greeting.LogicalName, jump.DisplayName);
            Assert.Equal(new[] { jump.Properties.UUID }, Children(answer));
            Assert.True(m_Form.ActiveDialog.IsStructureValid());

            // One step: Undo takes the Jump out, the next one the answer.
            m_Form.CommandQueue.Undo();
            // Greeting and answer remain, and the answer has no child left.
            Assert.Equal(2, Nodes().Count);
            Assert.Empty(Children(answer));
            m_Form.CommandQueue.Undo();
            Assert.Single(Nodes());
            m_Form.CommandQueue.Redo();
            m_Form.CommandQueue.Redo();
            // Both Redos are needed to bring the Jump back; its target is read as a UUID from the
            // node fetched again.
            Assert.Equal(greeting.Properties.UUID, ((MNodeJumpProperties)m_Form.ActiveDialog.GetNodeByUUID(jump.Properties.UUID).Properties).JumpTargetUUID);
            Assert.True(m_Form.ActiveDialog.IsStructureValid());

            // Reopened from a file that holds the Jump before its target.
            IDialog reopened = SaveAndReopen(Path.Combine(m_Folder, "picked.lsj"), file =>
            {
                // The last saved node, the Jump, is moved to the front of the save/dialog/nodes
                // array, so loading meets the Jump before its target.
                JObject saved = JObject.Parse(File.ReadAllText(file));
                JArray nodes = (JArray)saved["save"]["dialog"]["nodes"];
                JToken stored = nodes.Last;
                stored.Remove();
                nodes.AddFirst(stored);
                File.WriteAllText(file, saved.ToString());
            }).ActiveDialog;
            MDialogNode loaded = reopened.GetNodeByUUID(jump.Properties.UUID);
            Assert.Equal(greeting.Properties.UUID, ((MNodeJumpProperties)loaded.Properties).JumpTargetUUID);
            Assert.Equal("Jump to " + greeting.LogicalName, loaded.DisplayName);
            Assert.True(reopened.IsStructureValid());
        }

        /// <summary>
        /// Right after the click on its target, the Jump's title names the target and the Node
        /// Properties rows (the Jump stays selected) are drawn again, showing its Target Node UUID.
        /// </summary>
        [Fact]
        public void AJumpShowsItsTargetInTheGraphAndItsPropertiesRightAfterTheClick()
        {
            MDialogNode greeting = AddNode("TagGreeting");
            AddNode("TagAnswer");
            // The Jump is started from the menu directly, without AddNode, so the grid's redraw
            // can be watched before the target is clicked.
            MenuItem(m_Form, "addNodeToolStripMenuItem").DropDownItems.OfType<ToolStripMenuItem>().First(i => i.Name == "Jump").PerformClick();
            MDialogNode jump = m_Graph.Nodes.OfType<MDialogNodeJump>().Single();
            // The editor's private node-properties grid, unwrapped to the WinForms PropertyGrid
            // inside it.
            System.Windows.Forms.PropertyGrid grid = ((VisualHint.SmartPropertyGrid.PropertyGrid)typeof(MMainDialogForm).GetField("m_NodeProperties", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(m_Form)).InternalGrid;
            // The rows view is found by type name one level below the grid's own controls; Single
            // throws if there is not exactly one.
            Control rows = grid.Controls.Cast<Control>().SelectMany(c => c.Controls.Cast<Control>()).Single(c => c.GetType().Name == "PropertyGridView");
            bool redrawn = false;
            rows.Invalidated += (sender, e) => redrawn = true;

            Click(m_Graph, greeting);

            Assert.Equal("Jump to " + greeting.LogicalName, jump.Name);
            Assert.True(redrawn);
            // The row is found by its label among the siblings of the selected grid item.
            Assert.Equal(greeting.Properties.UUID, grid.SelectedGridItem.Parent.GridItems["Target Node UUID"].Value);
        }

        private static void PressKey(MDialogNodeGraph graph, Keys keys)
        {
            // Like Click, this invokes the protected key handler directly for lack of a real
            // keyboard.
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(graph, new object[] { new KeyEventArgs(keys) });
        }

        /// <summary>
        /// A Jump waiting for its target is not in the dialog yet: a save meanwhile leaves it out
        /// (the file opens), and one deleted meanwhile stays out when a node is clicked after.
        /// </summary>
        [Fact]
        public void AJumpWaitingForItsTargetIsLeftOutOfASave_AndOneDeletedMeanwhileStaysOut()
        {
            MDialogNode greeting = AddNode("TagGreeting");
            Select(greeting);
            Select(AddNode("TagAnswer"));
            // The Jump is left waiting for its target; the graph shows it, but the asserts below
            // show the dialog does not hold it yet.
            MenuItem(m_Form, "addNodeToolStripMenuItem").DropDownItems.OfType<ToolStripMenuItem>().First(i => i.Name == "Jump").PerformClick();
            MDialogNode jump = m_Graph.Nodes.OfType<MDialogNodeJump>().Single();

            List<MDialogNode> saved = new List<MDialogNode>();
            SaveAndReopen(Path.Combine(m_Folder, "waiting.lsj")).ActiveDialog.GetNodes(saved);
            // Only the greeting and the answer are in the saved file.
            Assert.Equal(2, saved.Count);

            Select(jump);
            // The waiting Jump is deleted; the click on the greeting after that must not put it
            // back.
            PressKey(m_Graph, Keys.Delete);
            Click(m_Graph, greeting);
            Assert.Equal(2, Nodes().Count);
            Assert.DoesNotContain(jump, m_Graph.Nodes);
        }

        /// <summary>
        /// A dialog imported into the open one brings its Jumps into the dialog with its other
        /// nodes, also one whose target is gone, which Validate then reports.
        /// </summary>
        [Fact]
        public void AnImportedDialogBringsItsJumpsIntoTheDialog_AlsoOneWhoseTargetIsGone()
        {
            MDialogNode greeting = AddNode("TagGreeting");
            Select(greeting);
            MDialogNode gone = AddNode("TagAnswer");
            Select(greeting);
            Select(AddNode("TagAnswer"));
            // The Jump hangs under the second answer and targets the first; deleting that first
            // answer leaves the Jump pointing at a node that is gone.
            AddNode("Jump", gone);
            Select(gone);
            PressKey(m_Graph, Keys.Delete);
            string file = Path.Combine(m_Folder, "import.lsj");
            Assert.True(m_Form.ActiveDialog.SaveToFile(file, false, false));

            // ImportDialog is private and is invoked by reflection with a dialog loaded from the
            // file. That dialog holds 3 nodes: greeting, answer and the Jump.
            typeof(MMainDialogForm).GetMethod("ImportDialog", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(m_Form, new object[] { m_Form.Interface.CreateDialogInstanceFrom(file, true) });
            // The 3 open nodes plus 3 imported nodes make 6, in both the dialog and the graph.
            Assert.Equal(6, Nodes().Count);
            Assert.Equal(6, m_Graph.Nodes.Count());
            // The imported Jump whose target is gone makes the structure invalid.
            Assert.False(m_Form.ActiveDialog.IsStructureValid());
        }

        /// <summary>
        /// A dialog saved as a template and made again from it (new UUIDs) keeps its Jumps' targets.
        /// </summary>
        [Fact]
        public void ADialogMadeFromATemplateKeepsItsJumpsTargets()
        {
            MDialogNode greeting = AddNode("TagGreeting");
            Select(greeting);
            Select(AddNode("TagAnswer"));
            AddNode("Jump", greeting);
            // The editor's private template factory, read by reflection.
            IDialogTemplateFactory factory = (IDialogTemplateFactory)typeof(MMainDialogForm).GetField("m_TemplateFactory", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(m_Form);
            string file = Path.Combine(m_Folder, "loop.tmpl");
            // The template is saved with an empty parameter dictionary.
            Assert.True(factory.SaveDialogAsTemplate(m_Form.ActiveDialog, file, "Loop", false, new Dictionary<string, List<MTemplateParamInfo>>()));

            MCreateDialogFromTemplate window = new MCreateDialogFromTemplate();
            Assert.True(window.InitFromTemplate(m_Form.Interface, factory, file, false));
            IDialog made = window.Dialog;
            // The made dialog has no node under the old greeting UUID, so its UUIDs are new, yet
            // its structure is valid, so the Jump was re-aimed.
            Assert.Null(made.GetNodeByUUID(greeting.Properties.UUID));
            Assert.True(made.IsStructureValid());
        }

        [Fact]
        public void SavedDialogOpensWithItsNodesLinksAndTexts()
        {
            MDialogNode greeting = AddNode("TagGreeting");
            Select(greeting);
            MDialogNode answer = AddNode("TagAnswer");
            MTaggedText text = new MTaggedText();
            // The text is set straight on the node properties, not through the text editor.
            text.TextLines = new List<MTaggedTextLine> { new MTaggedTextLine { Text = "Hello there" } };
            ((MBaseTaggedNodeProperties)answer.Properties).TaggedTexts = new List<MTaggedText> { text };
            string file = Path.Combine(m_Folder, "intro.lsj");

            Assert.True(m_Form.ActiveDialog.SaveToFile(file, false, false));
            IDialog loaded = m_Form.Interface.CreateDialogInstanceFrom(file, true);

            Assert.NotNull(loaded);
            // Loaded with true as its last argument, the dialog is read-only.
            Assert.True(loaded.ReadOnly);
            MDialogNode loadedGreeting = loaded.GetNodeByUUID(greeting.Properties.UUID);
            MDialogNode loadedAnswer = loaded.GetNodeByUUID(answer.Properties.UUID);
            Assert.IsType<MTaggedGreetingNode>(loadedGreeting);
            Assert.Equal(new[] { answer.Properties.UUID }, Children(loadedGreeting));
            Assert.Equal("Hello there", ((MBaseTaggedNodeProperties)loadedAnswer.Properties).TaggedTexts[0].TextLines[0].Text);
            // Node positions are saved and read back.
            Assert.Equal(greeting.Location, loadedGreeting.Location);
        }

        /// <summary>
        /// A dialog file already open in an editor is switched to when the content browser opens
        /// it again, not opened in a second window. The version control plugin of the start (here
        /// without Perforce) would be asked about a file that is opened.
        /// </summary>
        [Fact]
        public void OpeningTheFileOfAnOpenEditorSwitchesToIt()
        {
            // Set up as SaveAndReopen does, because the version control plugin is asked about a
            // file that is opened.
            m_OldConfiguration = ToolFramework.Instance.Configuration;
            ToolFramework.Instance.Configuration = new Configuration { UseP4 = false };
            m_VersionControl = new VCPlugin.VersionControlPlugin();
            Assert.True(m_PluginService.AddPlugin(m_VersionControl));
            AddNode("TagGreeting");
            string file = Path.Combine(m_Folder, "open.lsj");
            Assert.True(m_Form.ActiveDialog.SaveToFile(file, false, false));
            int windows = Application.OpenForms.OfType<MMainDialogForm>().Count();

            // The file is the one m_Form just saved, so the plugin switches to that window rather
            // than opening another.
            m_Plugin.CreateOrSwitchToDialogEditor(file);

            Assert.Equal(windows, Application.OpenForms.OfType<MMainDialogForm>().Count());
        }

        [Fact]
        public void PlayingWalksFromTheGreetingThroughTheChosenAnswer()
        {
            MDialogNode greeting = AddNode("TagGreeting");
            Select(greeting);
            MDialogNode answer = AddNode("TagAnswer");
            MTaggedText text = new MTaggedText();
            text.TextLines = new List<MTaggedTextLine> { new MTaggedTextLine { Text = "Bye" } };
            ((MBaseTaggedNodeProperties)answer.Properties).TaggedTexts = new List<MTaggedText> { text };
            Select(answer);
            MDialogNode question = AddNode("TagQuestion");

            // The dialog is loaded into an instance first and then started; play begins at the
            // greeting.
            IDialogInstance instance = m_Form.Interface.RequestDialogLoad(m_Form.ActiveDialog);
            m_Form.Interface.StartDialog(instance);
            Assert.True(instance.IsPlaying);
            Assert.Equal(greeting.Properties.UUID, instance.CurrentNode);
            List<string> answers = new List<string>();
            // The list holds the texts of the current node's answers.
            instance.GetQuestionList(answers);
            Assert.Equal(new[] { "Bye" }, answers);

            instance.SelectAnswer(0);
            // Choosing the answer moves past it to its child question.
            Assert.Equal(question.Properties.UUID, instance.CurrentNode);
            m_Form.Interface.RequestDialogStop(instance);
            Assert.True(instance.HasEnded);
        }

        private static T Field<T>(object owner, string name)
        {
            // Looks the field up on the object's runtime type, so it finds private fields declared
            // on that type but not private fields of a base class.
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        private static void Say(MDialogNode node, string line)
        {
            // Replaces all of the node's tagged texts with one text of one line.
            MTaggedText text = new MTaggedText();
            text.TextLines = new List<MTaggedTextLine> { new MTaggedTextLine { Text = line } };
            ((MBaseTaggedNodeProperties)node.Properties).TaggedTexts = new List<MTaggedText> { text };
        }

        /// <summary>
        /// Writes the editor's dialog to a file that the editor does not hold (a file open in a
        /// window is switched to, not opened again) and reopens it as the content browser opens
        /// it. The version control plugin of the start (here without Perforce) is asked about the
        /// saved file before the dialog plays.
        /// </summary>
        private MMainDialogForm SaveAndReopen(string file, Action<string> editFile = null)
        {
            // The previous configuration is kept for Dispose to restore, and the version control
            // plugin is added as the editor's start adds it.
            m_OldConfiguration = ToolFramework.Instance.Configuration;
            ToolFramework.Instance.Configuration = new Configuration { UseP4 = false };
            m_VersionControl = new VCPlugin.VersionControlPlugin();
            Assert.True(m_PluginService.AddPlugin(m_VersionControl));
            // A temp save leaves m_Form not holding the file, so the open below makes a new
            // window; the NotSame check confirms that.
            Assert.True(m_Form.ActiveDialog.SaveTempToFile(file));
            // Runs after the save and before the open, so a test can rewrite the file that gets
            // loaded.
            editFile?.Invoke(file);
            m_Plugin.CreateOrSwitchToDialogEditor(file);
            MMainDialogForm reopened = Application.OpenForms.OfType<MMainDialogForm>().Last();
            Assert.NotSame(m_Form, reopened);
            return reopened;
        }

        /// <summary>
        /// The editor's Play opens the play window; the window's Play starts the dialog, which
        /// reports its start at the editor's next tick.
        /// </summary>
        private static MDialogPlayWindow Play(MMainDialogForm editor)
        {
            // The editor's private Play button opens the play window; the window's own private
            // Play button starts the dialog.
            Field<Button>(editor, "m_PlayButton").PerformClick();
            MDialogPlayWindow player = editor.ActiveDialogPlayer;
            Field<ToolStripButton>(player, "m_PlayButton").PerformClick();
            // Without this tick the start would not be reported and the window would not show the
            // first line yet.
            Tick();
            return player;
        }

        private static List<Button> Choices(MDialogPlayWindow player)
        {
            // The choice buttons are the Button controls in the window's private choice panel.
            return Field<Panel>(player, "m_PlayerChoicePanel").Controls.OfType<Button>().ToList();
        }

        private static void Choose(MDialogPlayWindow player, string answer)
        {
            // Buttons read like "1.Again", so the text is matched by its ending after the dot.
            // Single throws if no button, or more than one, ends that way.
            Choices(player).Single(choice => choice.Text.EndsWith("." + answer)).PerformClick();
        }

        private static string SaidLine(MDialogPlayWindow player)
        {
            return Field<Label>(player, "m_CurrentSayText").Text;
        }

        /// <summary>One turn of the editor's tick: the tick service's objects update.</summary>
        private static void Tick()
        {
            // Both the objects waiting to be added and those already registered are updated. The
            // combined list is copied first, so an update that registers or removes objects does
            // not change the list being walked.
            TickService ticks = ToolFramework.Instance.ServiceManagerInstance.GetService<TickService>();
            foreach (IUpdateable updateable in Field<List<IUpdateable>>(ticks, "m_ObjectsToAdd").Concat(Field<List<IUpdateable>>(ticks, "m_MyObjects")).ToList())
                updateable.Update(0, 0);
        }

        /// <summary>
        /// A double-click on a Find result selects that node in the graph on the editor's next tick.
        /// </summary>
        [Fact]
        public void AFindResultDoubleClickedIsSelectedOnTheNextTick()
        {
            MDialogNode greeting = AddNode("TagGreeting");
            Select(greeting);
            Select(AddNode("TagAnswer"));
            // Find opens a search window, which is taken from the open forms.
            MenuItem(m_Form, "findToolStripMenuItem").PerformClick();
            MSearchWindow search = Application.OpenForms.OfType<MSearchWindow>().Single();
            // The event's private raise method is invoked with a null sender and a result of the
            // greeting's UUID and null, as a double-click on a result would raise it.
            typeof(MSearchWindow).GetMethod("raise_ResultDoubleClicked", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(search, new object[] { null, new MSearchResultArgs(new[] { greeting.Properties.UUID, null }) });
            Tick();
            // Selection waits for the tick; before it the greeting is not expected to be focused.
            Assert.Same(greeting, m_Graph.FocusElement);
            search.Close();
        }

        [Fact]
        public void ADialogWithAJumpIsSavedReopenedSavedAgainAndPlayedToAChoice()
        {
            MDialogNode greeting = AddNode("TagGreeting");
            Select(greeting);
            MDialogNode answer = AddNode("TagAnswer");
            Say(answer, "Again");
            Select(answer);
            MNodeJumpProperties jump = (MNodeJumpProperties)AddNode("Jump", greeting).Properties;
            // NODE_END makes the Jump land at the greeting's end, where its answers are offered.
            jump.TargetPoint = EJumpPoint.NODE_END;
            string file = Path.Combine(m_Folder, "loop.lsj");

            // Reopened, and saved again from its File menu.
            MMainDialogForm reopened = SaveAndReopen(file);
            // Saved through the reopened window's File menu, over the same file, then read back
            // from disk.
            MenuItem(reopened, "saveToolStripMenuItem1").PerformClick();
            IDialog saved = m_Form.Interface.CreateDialogInstanceFrom(file, true);
            MNodeJumpProperties savedJump = (MNodeJumpProperties)saved.GetNodeByUUID(jump.UUID).Properties;
            Assert.Equal(greeting.Properties.UUID, savedJump.JumpTargetUUID);
            Assert.Equal(EJumpPoint.NODE_END, savedJump.TargetPoint);
            Assert.Equal("Again", ((MBaseTaggedNodeProperties)saved.GetNodeByUUID(answer.Properties.UUID).Properties).TaggedTexts[0].TextLines[0].Text);

            // Played, it starts at the greeting, whose answer is the choice.
            MDialogPlayWindow player = Play(reopened);
            // The one choice is the greeting's answer, numbered from 1 and enabled.
            Button choice = Assert.Single(Choices(player));
            Assert.Equal("1.Again", choice.Text);
            Assert.True(choice.Enabled);
            player.Close();
        }

        /// <summary>
        /// "Hello" is answered by "Ask" (to the question "Bye then", answered by "Ok"), "Skip" (a
        /// jump to the question's start) or "Again" (a jump to the greeting's end); saved, reopened
        /// and played.
        /// </summary>
        private MDialogPlayWindow PlayDialogWithJumps()
        {
            // Built as follows. Hello has the answers Ask, Skip and Again. Ask leads to the
            // question Bye then, whose answer is Ok. Skip holds a Jump to the question's start,
            // and Again a Jump to the greeting's end.
            MDialogNode greeting = AddNode("TagGreeting");
            Say(greeting, "Hello");
            Dictionary<string, MDialogNode> answers = new Dictionary<string, MDialogNode>();
            foreach (string line in new[] { "Ask", "Skip", "Again" })
            {
                Select(greeting);
                answers[line] = AddNode("TagAnswer");
                Say(answers[line], line);
            }
            Select(answers["Ask"]);
            MDialogNode question = AddNode("TagQuestion");
            Say(question, "Bye then");
            Select(question);
            Say(AddNode("TagAnswer"), "Ok");
            Select(answers["Skip"]);
            // This Jump keeps the default target point, the node's start.
            AddNode("Jump", question);
            Select(answers["Again"]);
            MNodeJumpProperties toEnd = (MNodeJumpProperties)AddNode("Jump", greeting).Properties;
            toEnd.TargetPoint = EJumpPoint.NODE_END;
            // Saved, reopened in a new window and played there, so playing uses the file's
            // contents.
            return Play(SaveAndReopen(Path.Combine(m_Folder, "jumps.lsj")));
        }

        [Fact]
        public void PlayingFollowsAJumpToANodesStartAndToTheChildrenOfANodesEnd()
        {
            MDialogPlayWindow player = PlayDialogWithJumps();
            Assert.Equal("Hello", SaidLine(player));

            // At the greeting's end its answers are offered again; the greeting is not said again.
            Choose(player, "Again");
            // The greeting's line stays shown, all 3 answers are offered again, and the history
            // holds Hello once.
            Assert.Equal("Hello", SaidLine(player));
            Assert.Equal(3, Choices(player).Count);
            Assert.Single(Field<TextBox>(player, "m_HistoryBox").Lines.Where(line => line.EndsWith("Hello")));

            Choose(player, "Skip");
            // A Jump to the question's start says the question and offers its one answer.
            Assert.Equal("Bye then", SaidLine(player));
            Assert.Equal(new[] { "1.Ok" }, Choices(player).Select(choice => choice.Text));
            player.Close();
        }

        [Fact]
        public void PlayAfterStopPlaysTheDialogAgainFromItsStart()
        {
            MDialogPlayWindow player = PlayDialogWithJumps();
            Choose(player, "Skip");
            Field<ToolStripButton>(player, "m_StopButton").PerformClick();
            // Stop clears the shown line and all choices.
            Assert.Equal("", SaidLine(player));
            Assert.Empty(Choices(player));

            // The new instance is started once it is ready, at the editor's next tick; its start
            // line is written once.
            Field<ToolStripButton>(player, "m_PlayButton").PerformClick();
            // Two ticks are run here, one more than Play needs, before the start line is checked.
            Tick();
            Tick();
            Assert.Equal("Hello", SaidLine(player));
            Assert.Equal(3, Choices(player).Count(choice => choice.Enabled));
            Assert.Single(HistoryLines(player).SkipWhile(line => !line.Contains("STOPPING")).Where(line => line.EndsWith("\tHello")));

            // Started once only: Pause then holds.
            Field<ToolStripButton>(player, "m_PauseButton").PerformClick();
            // A pause that holds shows the dialog was started only once.
            Assert.True(player.Instance.Paused);
            player.Close();
        }

        private static string[] HistoryLines(MDialogPlayWindow player)
        {
            return Field<TextBox>(player, "m_HistoryBox").Lines;
        }

        [Fact]
        public void PauseThenPlayGoesOnWithoutSayingTheLineAgain()
        {
            MDialogPlayWindow player = PlayDialogWithJumps();
            Field<ToolStripButton>(player, "m_PauseButton").PerformClick();
            // The pause takes effect at the tick.
            Tick();
            Assert.True(player.Instance.Paused);

            Field<ToolStripButton>(player, "m_PlayButton").PerformClick();
            Tick();
            Assert.False(player.Instance.Paused);
            Assert.Equal("Hello", SaidLine(player));
            // Only one history line ends with Hello: resuming does not say the greeting again.
            Assert.Single(HistoryLines(player).Where(line => line.EndsWith("\tHello")));
            Choose(player, "Skip");
            Assert.Equal("Bye then", SaidLine(player));
            player.Close();
        }

        /// <summary>
        /// Types a line over the node's last text line (or in a new text, the node having none), in
        /// the text editor that the property grid opens for the node's tagged texts, marks it a stub
        /// or not and closes the editor.
        /// </summary>
        private static void TypeText(MDialogNode node, string line, bool stub = true)
        {
            // The editor is the one the property grid would open for the node's
            // TaggedTextCollection.
            PropertyDescriptor texts = TypeDescriptor.GetProperties(node.Properties)["TaggedTextCollection"];
            UITypeEditor editor = (UITypeEditor)texts.GetEditor(typeof(UITypeEditor));
            // The first action works the text window once it is open; the second opens it through
            // EditValue with the node's current texts.
            ProjectPluginTests.Answering(open =>
            {
                // A node without text lines gets one through the window's add button, so there is
                // always a last line to type over.
                if (FindAll<MTextLine>(open).Count == 0)
                    Field<Button>(open, "m_AddTagText").PerformClick();
                MTextLine typed = FindAll<MTextLine>(open).Last();
                // Focus goes into the line's box before the text is set and off it afterwards, as
                // when a user types and then leaves the box.
                open.ActiveControl = typed.RichTextBox;
                typed.RichTextBox.Text = line;
                open.ActiveControl = Field<Button>(open, "m_AddTagText");
                Field<CheckBox>(typed, "m_Stub").Checked = stub;
                open.Close();
            }, () => editor.EditValue(null, null, texts.GetValue(node.Properties)));
        }

        private static List<T> FindAll<T>(Control parent) where T : Control
        {
            // Unlike Find, this keeps every match at any depth, including controls nested inside
            // another match.
            List<T> found = new List<T>();
            foreach (Control child in parent.Controls)
            {
                if (child is T)
                    found.Add((T)child);
                found.AddRange(FindAll<T>(child));
            }
            return found;
        }

        private static string FirstText(IDialog dialog, MDialogNode node)
        {
            return ((MBaseTaggedNodeProperties)dialog.GetNodeByUUID(node.Properties.UUID).Properties).TaggedTextCollection.GetFirstText();
        }

        [Fact]
        public void TextsTypedInTheTextEditorAreUndoneRedoneSavedAndReopened()
        {
            MDialogNode greeting = AddNode("TagGreeting");
            Select(greeting);
            MDialogNode answer = AddNode("TagAnswer");
            // A line that is no stub: typing over it is reported twice, and is one change.
            TypeText(answer, "Bye", false);
            string file = Path.Combine(m_Folder, "typed.lsj");
            MMainDialogForm reopened = SaveAndReopen(file);
            ToolStripMenuItem save = MenuItem(reopened, "saveToolStripMenuItem1");
            // Nothing has changed since the reopen, so Save is disabled.
            Assert.False(save.Enabled);

            TypeText(reopened.ActiveDialog.GetNodeByUUID(greeting.Properties.UUID), "Hello there");
            TypeText(reopened.ActiveDialog.GetNodeByUUID(answer.Properties.UUID), "Bye now");
            Assert.Equal("Hello there", FirstText(reopened.ActiveDialog, greeting));
            Assert.Equal("Bye now", FirstText(reopened.ActiveDialog, answer));
            Assert.True(save.Enabled);

            // One Undo reverts only the last typing, the answer's, back to Bye.
            reopened.CommandQueue.Undo();
            Assert.Equal("Bye", FirstText(reopened.ActiveDialog, answer));
            reopened.CommandQueue.Redo();
            Assert.Equal("Bye now", FirstText(reopened.ActiveDialog, answer));

            save.PerformClick();
            IDialog saved = m_Form.Interface.CreateDialogInstanceFrom(file, true);
            Assert.Equal("Hello there", FirstText(saved, greeting));
            Assert.Equal("Bye now", FirstText(saved, answer));
        }

        [Fact]
        public void AJumpsJumpToSetInItsGridRowIsUndoneRedoneSavedAndReopened()
        {
            MDialogNode greeting = AddNode("TagGreeting");
            Select(greeting);
            MDialogNode answer = AddNode("TagAnswer");
            Select(greeting);
            MDialogNode jump = AddNode("Jump", greeting);
            string file = Path.Combine(m_Folder, "jumpto.lsj");
            MMainDialogForm reopened = SaveAndReopen(file);
            ToolStripMenuItem save = MenuItem(reopened, "saveToolStripMenuItem1");
            Assert.False(save.Enabled);

            // The "Jump To" row writes through the property's descriptor, as the grid does.
            MNodeJumpProperties properties = (MNodeJumpProperties)reopened.ActiveDialog.GetNodeByUUID(jump.Properties.UUID).Properties;
            // The row is found by its display name, Jump To, and written through its descriptor,
            // the same path the grid uses.
            PropertyDescriptor jumpTo = TypeDescriptor.GetProperties(properties).Cast<PropertyDescriptor>().Single(d => d.DisplayName == "Jump To");
            jumpTo.SetValue(properties, EJumpPoint.NODE_END);
            Assert.True(save.Enabled);
            // Only the target point changed, so the title still names the greeting.
            Assert.Equal("Jump to " + greeting.LogicalName, properties.ParentDialogNode.DisplayName);

            reopened.CommandQueue.Undo();
            // Undo changes the same properties object in place; no new one replaces it.
            Assert.Same(properties, reopened.ActiveDialog.GetNodeByUUID(jump.Properties.UUID).Properties);
            Assert.Equal(EJumpPoint.NODE_START, properties.TargetPoint);
            reopened.CommandQueue.Redo();
            Assert.Equal(EJumpPoint.NODE_END, properties.TargetPoint);

            // The title names the new target, and the old one again when that is undone.
            properties.SetJumpTarget(answer.Properties.UUID);
            // SetJumpTarget is itself an undoable step, and the title follows the target each
            // time.
            Assert.Equal("Jump to " + answer.LogicalName, properties.ParentDialogNode.DisplayName);
            reopened.CommandQueue.Undo();
            Assert.Equal("Jump to " + greeting.LogicalName, properties.ParentDialogNode.DisplayName);
            reopened.CommandQueue.Redo();
            Assert.Equal("Jump to " + answer.LogicalName, properties.ParentDialogNode.DisplayName);

            save.PerformClick();
            IDialog saved = m_Form.Interface.CreateDialogInstanceFrom(file, true);
            Assert.Equal(EJumpPoint.NODE_END, ((MNodeJumpProperties)saved.GetNodeByUUID(jump.Properties.UUID).Properties).TargetPoint);
        }

        /// <summary>The nodes on the clipboard as Ctrl+C puts them there (see below), then Ctrl+V.</summary>
        private static void CopyAndPaste(MDialogNodeGraph graph, List<NodeGraph.Node> copied)
        {
            // Serialising and then deserialising the nodes gives separate copies of them, as
            // Ctrl+C's binary formatter would. The copies go on the clipboard under the
            // NodeSelection format name.
            using (MemoryStream bytes = new MemoryStream())
            {
                new BinaryFormatter().Serialize(bytes, copied);
                bytes.Position = 0;
                Clipboard.SetDataObject(new DataObject("NodeSelection", new BinaryFormatter().Deserialize(bytes)));
            }
            // Ctrl+V sent straight to the protected key handler.
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(graph, new object[] { new KeyEventArgs(Keys.Control | Keys.V) });
        }

        /// <summary>
        /// Pasted into another dialog, a Jump copied without its target can't be finished there and
        /// is dropped again; one copied with its target jumps to the target's copy, in that dialog.
        /// </summary>
        [Fact]
        public void AJumpPastedInAnotherDialogIsKeptOnlyWithItsTarget()
        {
            MDialogNode greeting = AddNode("TagGreeting");
            Select(greeting);
            MDialogNode answer = AddNode("TagAnswer");
            Select(answer);
            MDialogNode toGreeting = AddNode("Jump", greeting);
            Select(answer);
            MDialogNode toAnswer = AddNode("Jump", answer);
            // A second editor window, given a greeting so the paste has a node to go into.
            m_Plugin.CreateDialogEditorInstance(false);
            MMainDialogForm other = Application.OpenForms.OfType<MMainDialogForm>().Last();
            MenuItem(other, "addNodeToolStripMenuItem").DropDownItems.OfType<ToolStripMenuItem>().First(i => i.Name == "TagGreeting").PerformClick();
            MDialogNodeGraph graph = Find<MDialogNodeGraph>(other);

            // The Jump to the greeting is copied without its target; the Jump to the answer is
            // copied with it.
            CopyAndPaste(graph, new List<NodeGraph.Node> { answer, toGreeting, toAnswer });
            List<MDialogNode> pasted = new List<MDialogNode>();
            other.ActiveDialog.GetNodes(pasted);
            // Greeting, pasted answer and one Jump make 3: the Jump without its target was
            // dropped.
            Assert.Equal(3, pasted.Count);
            Assert.Equal(3, graph.Nodes.Count());
            MDialogNodeJump jump = Assert.Single(pasted.OfType<MDialogNodeJump>());
            // The kept Jump aims at the pasted answer in this dialog, not at the original answer.
            Assert.Same(pasted.OfType<MTaggedAnswerNode>().Single(), ((MNodeJumpProperties)jump.Properties).JumpTarget);
        }

        /// <summary>
        /// Ctrl+C puts the selected nodes on the clipboard through the binary formatter (in a WPF
        /// data object, which doesn't load under Mono: the test puts the copy read back from the
        /// formatter's bytes there); Ctrl+V pastes them.
        /// </summary>
        [Fact]
        public void CopiedNodesArePastedAsNewNodesInOneStepAndTheirEditsAreUndoneAndSaved()
        {
            MDialogNode greeting = AddNode("TagGreeting");
            Select(greeting);
            MDialogNode answer = AddNode("TagAnswer");
            TypeText(answer, "Again");
            Select(answer);
            AddNode("Jump", answer);
            // The editor's start hands on the game's imports, which bring the game's node kinds.
            DialogPlugin.SetGameImports(EoCPlugin.EoCPluginClass.GetDialogGameImports());
            string file = Path.Combine(m_Folder, "pasted.lsj");
            MMainDialogForm reopened = SaveAndReopen(file);
            MDialogNodeGraph graph = Find<MDialogNodeGraph>(reopened);
            // The greeting is selected, so the Pop node goes under it.
            graph.SelectNodes(new List<NodeGraph.Node> { reopened.ActiveDialog.GetNodeByUUID(greeting.Properties.UUID) });
            MenuItem(reopened, "addNodeToolStripMenuItem").DropDownItems.OfType<ToolStripMenuItem>().First(i => i.Name == "Pop").PerformClick();
            List<MDialogNode> originals = new List<MDialogNode>();
            reopened.ActiveDialog.GetNodes(originals);
            // Every node but the greeting is copied: answer, Jump and Pop.
            List<NodeGraph.Node> copied = originals.Where(n => n.Properties.UUID != greeting.Properties.UUID).ToList<NodeGraph.Node>();
            CopyAndPaste(graph, copied);

            List<MDialogNode> pasted = new List<MDialogNode>();
            reopened.ActiveDialog.GetNodes(pasted);
            // Except compares objects, so this leaves just the nodes the paste made.
            pasted = pasted.Except(originals).ToList();
            Assert.Equal(new[] { "MDialogNodeJump", "MPopNode", "MTaggedAnswerNode" }, pasted.Select(n => n.GetType().Name).OrderBy(n => n));
            // The pasted nodes get new UUIDs and new IDs.
            Assert.Empty(pasted.Select(n => n.Properties.UUID).Intersect(originals.Select(n => n.Properties.UUID)));
            Assert.Empty(pasted.Select(n => n.Properties.ID).Intersect(originals.Select(n => n.Properties.ID)));
            Assert.Equal("Again", FirstText(reopened.ActiveDialog, pasted.OfType<MTaggedAnswerNode>().Single()));
            // The pasted Jump jumps to the pasted answer, and its title says so.
            Assert.Equal(pasted.OfType<MTaggedAnswerNode>().Single().Properties.UUID, ((MNodeJumpProperties)pasted.OfType<MDialogNodeJump>().Single().Properties).JumpTargetUUID);
            // The pasted Jump's title names the answer, as the original Jump's does.
            Assert.Equal("Jump to " + answer.LogicalName, pasted.OfType<MDialogNodeJump>().Single().DisplayName);

            // The paste is one step; the pasted nodes' edits are steps of their own.
            reopened.CommandQueue.Undo();
            // A single Undo removed all pasted nodes, and the originals are still the same
            // objects.
            Assert.All(pasted, n => Assert.Null(reopened.ActiveDialog.GetNodeByUUID(n.Properties.UUID)));
            Assert.All(originals, n => Assert.Same(n, reopened.ActiveDialog.GetNodeByUUID(n.Properties.UUID)));
            reopened.CommandQueue.Redo();
            // After Redo the pasted Jump and Pop properties are fetched again by UUID.
            MNodeJumpProperties jump = (MNodeJumpProperties)reopened.ActiveDialog.GetNodeByUUID(pasted.OfType<MDialogNodeJump>().Single().Properties.UUID).Properties;
            EoCPlugin.MPopProperties pop = (EoCPlugin.MPopProperties)reopened.ActiveDialog.GetNodeByUUID(pasted.OfType<EoCPlugin.MPopNode>().Single().Properties.UUID).Properties;
            // Writes go through the descriptors, as the grid's do, so each is recorded as a step.
            TypeDescriptor.GetProperties(jump)["TargetPoint"].SetValue(jump, EJumpPoint.NODE_END);
            TypeDescriptor.GetProperties(pop)["PopCount"].SetValue(pop, 4);
            // Steps are undone last first: the Pop count goes back to 1, then the Jump's target
            // point to NODE_START.
            reopened.CommandQueue.Undo();
            Assert.Equal(1, pop.PopCount);
            reopened.CommandQueue.Undo();
            Assert.Equal(EJumpPoint.NODE_START, jump.TargetPoint);
            reopened.CommandQueue.Redo();
            reopened.CommandQueue.Redo();

            // Saved after both Redos, so the file holds NODE_END and a Pop count of 4.
            MenuItem(reopened, "saveToolStripMenuItem1").PerformClick();
            IDialog saved = m_Form.Interface.CreateDialogInstanceFrom(file, true);
            Assert.Equal(EJumpPoint.NODE_END, ((MNodeJumpProperties)saved.GetNodeByUUID(jump.UUID).Properties).TargetPoint);
            Assert.Equal(4, ((EoCPlugin.MPopProperties)saved.GetNodeByUUID(pop.UUID).Properties).PopCount);
            Assert.Equal("Again", FirstText(saved, pasted.OfType<MTaggedAnswerNode>().Single()));
        }

        /// <summary>Ctrl+V with something else than nodes on the clipboard under their name leaves the graph's layout unlocked.</summary>
        [Fact]
        public void APasteOfSomethingElseThanNodesLeavesTheLayoutUnlocked()
        {
            // A plain string is put under the node format name, so the paste finds no nodes.
            Clipboard.SetDataObject(new DataObject("NodeSelection", "Greeting"));
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(m_Graph, new object[] { new KeyEventArgs(Keys.Control | Keys.V) });
            // The private layout-lock field is an int; the test expects 0 after such a paste.
            Assert.Equal(0, (int)typeof(MDialogNodeGraph).GetField("m_LayoutLocked", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(m_Graph));
        }
    }
}
