/*
 * Brings the editor's start up inside the test process and checks what it leaves in place. Field
 * initializers save every ToolFramework global before anything changes it. The constructor points
 * XDG_DATA_HOME at a fresh folder, writes the help map and sets the framework parts. It then
 * installs a new ServiceManager, adds services and plugins in the start's order, starts three
 * plugins and shows the window. Dispose puts every saved global back, so later tests in the same
 * collection see what this one found. The tests drive the started plugins through toolbar buttons,
 * handlers and the project picker, and reach non-public members by reflection where there is no
 * public way in.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AlnoTix;
using DortaLor;
using EoCPlugin;
using Glasses;
using WeifenLuo.WinFormsUI.Docking;
using Xunit;

namespace Editor.Tests
{
    /// <summary>
    /// GlassesApp.Start as far as Mono runs it: GlassesStart's framework parts, the services that
    /// StartServices registers with the main dock panel in the window (a form here, where the WPF
    /// window hosts it), the plugins in InitPlugins' order and, once started, the project picker.
    /// Only the plugins whose Start loads no WPF type (menu key bindings, tool button view models)
    /// are started.
    /// </summary>
    [Collection("AlnoTix framework")]
    public class GlassesStartTests : IDisposable
    {
        /// <summary>
        /// A folder unique to this instance; it becomes XDG_DATA_HOME for the test, and Dispose
        /// deletes it recursively.
        /// </summary>
        readonly string m_Root = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "glasses-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Field initializers run before the constructor body, so this field and the ones below
        /// capture the globals as the previous test left them, before SetFrameworkParts and the
        /// assignments replace them; Dispose writes each one back.
        /// </summary>
        readonly ServiceManager m_OldServices = ToolFramework.Instance.ServiceManagerInstance;
        readonly string m_OldGameDataPath = ToolFramework.Instance.GameDataPath;
        readonly string m_OldEditorDataPath = ToolFramework.Instance.EditorDataPath;
        readonly string m_OldEngineDataPath = ls.Globals.GameDataPath;
        /// <summary>
        /// A project name unique to this instance, so the Mods and Public folders that Dispose
        /// deletes can only be this test's.
        /// </summary>
        readonly string m_Project = "Start" + Guid.NewGuid().ToString("N");
        readonly IGroupIDGetter m_OldGroupIDGetter = ToolFramework.Instance.GroupIDGetter;
        readonly DockPanel m_OldDockPanel = ToolFramework.Instance.MainDockPanel;
        readonly Form m_OldRenderForm = ToolFramework.Instance.RenderForm;
        readonly ViewportPanel m_OldViewport = ToolFramework.Instance.Viewport;
        readonly string m_OldDataHome = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
        /// <summary>
        /// Holds the entities that the grouping test places; Dispose clears and then disposes it.
        /// </summary>
        readonly EntityController m_Objects = new EntityController("Start test objects");
        /// <summary>
        /// The fixed client size is what the level view fills, and the grid overlay later has to
        /// match it.
        /// </summary>
        readonly Form m_Window = new Form { ClientSize = new Size(900, 600) };
        readonly ServiceManager m_Services = new ServiceManager();
        readonly PluginService m_Plugins = new PluginService();

        public GlassesStartTests()
        {
            // Set before anything in the constructor reads configuration, so the framework's
            // config folder resolves against this test's root.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", m_Root);
            // The help map is written before the framework parts are set, so it is there, with its
            // single StatsEditor entry, before anything in the constructor can read it.
            File.WriteAllText(System.IO.Path.Combine(AlnoTix.FileAccess.ConfigFileFolder, GlassesStart.WikiHelpFileName),
                "<root><children><WikiHelpInfo Location=\"StatsEditor\" Url=\"https://wiki.example/stats\"/></children></root>");
            GlassesStart.SetFrameworkParts();

            // Installed first, so every service and plugin created below that reaches
            // ToolFramework.Instance finds this test's manager and not the one saved in
            // m_OldServices.
            ToolFramework.Instance.ServiceManagerInstance = m_Services;
            m_Services.AddService(new CommandService());
            m_Services.AddService(m_Plugins);
            m_Services.AddService(new PanelService());
            // The main dock panel goes into the window between the panel service and the
            // interaction mode service, which keeps the registration order of the start.
            m_Window.Controls.Add(GlassesStart.CreateMainDockPanel());
            m_Services.AddService(new InteractionModeService());
            m_Services.AddService(new ToolBarService());
            MenuBarService menuBar = new MenuBarService();
            m_Services.AddService(menuBar);
            // The menu strip is set right after the menu bar service is registered and before the
            // remaining services are added.
            menuBar.SetMenuStrip(new MenuStrip());
            foreach (IService service in new IService[] { new OptionService(), new SideBarService(), new TickService(), new ErrorService(), new SaveService(), new RightClickService(), new FileEventService(), new ShortcutService() })
                m_Services.AddService(service);

            m_Plugins.AddPlugin(new FrameworkPlugin());
            // Reuses the game plugin already on ToolFramework.Instance.Game when it is an
            // EoCPluginClass; the as-cast gives null for anything else, and in that case a new one
            // is made.
            m_Plugins.AddPlugin((ToolFramework.Instance.Game as EoCPluginClass) ?? new EoCPluginClass());
            m_Plugins.AddPlugin(new DortaLor.ProjectPlugin(new BrowserPluginHelper()));
            foreach (IPlugin plugin in new IPlugin[] { new LightPlugin(), new GridPlugin(), new PrefabPlugin(), new ViewModePlugin() })
                m_Plugins.AddPlugin(plugin);
            // GetPlugin returns the instances just added; a Start that returns false fails the
            // constructor, so every test begins with these three started, in this order, while the
            // grid plugin is added but never started.
            foreach (IPlugin plugin in new IPlugin[] { m_Plugins.GetPlugin<LightPlugin>(), m_Plugins.GetPlugin<PrefabPlugin>(), m_Plugins.GetPlugin<ViewModePlugin>() })
                Assert.True(plugin.Start());
            // Shown last, once the dock panel and all the plugins are in place.
            m_Window.Show();
        }

        public void Dispose()
        {
            // The grid goes off first, because the panel test leaves the grid overlay open and
            // that form is owned by the level view inside the window.
            m_Plugins.GetPlugin<GridPlugin>().ShowGrid(false);
            // The selection is emptied before the controller's entities are cleared, so nothing
            // selected points at a removed entity.
            SelectionManager.Instance.DeselectAll(null, true);
            m_Objects.Clear();
            m_Objects.Dispose();
            m_Window.Dispose();
            // Only the picker test sets this argument; Remove does nothing when the key is absent.
            ToolFramework.Instance.Arguments.Remove("project");
            // The folders that the picker test's module can leave under the game and editor data;
            // each is deleted only if it exists, since most tests create none of them.
            foreach (string project in new[] { System.IO.Path.Combine(ToolFramework.Instance.GameDataPath, "Mods", m_Project), System.IO.Path.Combine(ToolFramework.Instance.GameDataPath, "Public", m_Project), System.IO.Path.Combine(ToolFramework.Instance.EditorDataPath, "Mods", m_Project) })
            {
                if (Directory.Exists(project))
                    Directory.Delete(project, true);
            }
            // Restores the globals saved at construction, so the next test in the collection
            // starts from them.
            ToolFramework.Instance.ServiceManagerInstance = m_OldServices;
            ToolFramework.Instance.GameDataPath = m_OldGameDataPath;
            ToolFramework.Instance.EditorDataPath = m_OldEditorDataPath;
            ls.Globals.GameDataPath = m_OldEngineDataPath;
            ToolFramework.Instance.GroupIDGetter = m_OldGroupIDGetter;
            ToolFramework.Instance.MainDockPanel = m_OldDockPanel;
            ToolFramework.Instance.RenderForm = m_OldRenderForm;
            ToolFramework.Instance.Viewport = m_OldViewport;
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", m_OldDataHome);
            // Deleted last, after XDG_DATA_HOME points back to its old value.
            Directory.Delete(m_Root, true);
        }

        /// <summary>
        /// Searches every strip in the ToolBarService's non-public m_ToolStrips dictionary for the
        /// one item with this tooltip; Single throws on none or on several, so two buttons sharing
        /// a tooltip fail the test.
        /// </summary>
        ToolStripItem Button(string toolTip)
        {
            Dictionary<string, ToolStrip> strips = (Dictionary<string, ToolStrip>)typeof(ToolBarService).GetField("m_ToolStrips", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(m_Services.GetService<ToolBarService>());
            return strips.Values.SelectMany(strip => strip.Items.Cast<ToolStripItem>()).Single(item => item.ToolTipText == toolTip);
        }

        [Fact]
        public void TheEditorDataAndTheHelpMapAreWhereTheStartPointsTheFramework()
        {
            // The start places the game data in the Data folder beside the assembly that holds
            // GlassesStart, with a trailing separator; for a program folder P the expected values
            // are P/Data/ and P/Data/Editor/.
            string programFolder = System.IO.Path.GetDirectoryName(typeof(GlassesStart).Assembly.Location);
            Assert.Equal(System.IO.Path.Combine(programFolder, "Data") + System.IO.Path.DirectorySeparatorChar, ToolFramework.Instance.GameDataPath);
            Assert.Equal(ToolFramework.Instance.GameDataPath + "Editor" + System.IO.Path.DirectorySeparatorChar, ToolFramework.Instance.EditorDataPath);
            // What the effect editor and the stats editor read at their start.
            Assert.True(File.Exists(FrameworkPlugin.EffectEditorModuleDefinitionPath));
            Assert.True(File.Exists(FrameworkPlugin.EffectEditorComponentDefinitionPath));
            Assert.True(File.Exists(System.IO.Path.Combine(ToolFramework.Instance.EditorDataPath, "Config", "Stats", "StatObjectDefinitions.sod")));
            // The entry comes back keyed by its Location attribute, carrying the Url written in
            // the constructor.
            Assert.Equal("https://wiki.example/stats", WikiHelpPlugin.HelpManager.Instance.Container.Items["StatsEditor"].Url);
        }

        [Fact]
        public void GroupingTheSelectionTakesAnIdAboveTheLevelsGroups()
        {
            // The entity given GroupID 40000 stands for a group already in the level; the new
            // group's id must come out above it.
            PlacedEntity grouped = new PlacedEntity(m_Objects, "grouped", new BelraLor.Vector3(0, 0, 0));
            grouped.GroupID = 40000;
            // Placed at different x positions, and all three are added to the controller so the
            // grouping can see them.
            PlacedEntity first = new PlacedEntity(m_Objects, "first", new BelraLor.Vector3(1, 0, 0));
            PlacedEntity second = new PlacedEntity(m_Objects, "second", new BelraLor.Vector3(2, 0, 0));
            foreach (PlacedEntity entity in new[] { grouped, first, second })
                m_Objects.AddObject(entity, false);

            SelectionManager.Instance.Select(new ISelectable[] { first, second }, false);
            // The toolbar handler is called directly, with a null sender and null arguments.
            m_Plugins.GetPlugin<PrefabPlugin>().GroupClicked(null, null);
            Assert.True(first.GroupID > grouped.GroupID);
            // Both selected entities share the one new id.
            Assert.Equal(first.GroupID, second.GroupID);

            // Grouping only the second entity again must take a fresh id above the previous
            // group's id rather than reuse it.
            uint previous = first.GroupID;
            SelectionManager.Instance.DeselectAll(null, true);
            SelectionManager.Instance.Select(new ISelectable[] { second }, false);
            m_Plugins.GetPlugin<PrefabPlugin>().GroupClicked(null, null);
            Assert.True(second.GroupID > previous);
        }

        [Fact]
        public void PanelsOpenOnTheMainDockPanelAndTheLevelViewHandsOnItsMouse()
        {
            // The render form is the level view, docked as a document in the main dock panel, and
            // its viewport is the framework's viewport.
            LevelView levelView = Assert.IsType<LevelView>(ToolFramework.Instance.RenderForm);
            Assert.Same(ToolFramework.Instance.MainDockPanel, levelView.DockPanel);
            Assert.Equal(DockState.Document, levelView.DockHandler.DockState);
            Assert.Same(levelView.Viewport, ToolFramework.Instance.Viewport);

            // Buttons are found by tooltip, so a renamed tooltip breaks the lookup.
            Button("Lights").PerformClick();
            // The panel service keys the light panel under the name LightPanel; the cast fails if
            // the panel is of another type.
            LightPanel lights = (LightPanel)m_Services.GetService<PanelService>().GetPanel("LightPanel");
            Assert.Same(ToolFramework.Instance.MainDockPanel, lights.DockPanel);
            Assert.Equal(DockState.DockLeft, lights.DockHandler.DockState);
            Assert.True(lights.Visible);

            // The view-mode button changes the scene view of the level view's own viewport.
            Button("Switch to Wireframe view mode").PerformClick();
            Assert.Equal(ls.SceneViewMode.EViewMode.eViewMode_Wireframe, levelView.Viewport.GetSceneView().GetSceneViewMode().GetViewMode());

            // A mode listening to the render form, as the selection modes do, gets the viewport's
            // mouse as the level view's.
            RecordingMode mode = new RecordingMode(levelView);
            // The recording mode is activated so the viewport's mouse events reach it.
            m_Services.GetService<InteractionModeService>().Activate(mode);
            // OnMouseDown is protected on Control, so it is invoked by reflection to raise the
            // viewport's MouseDown as a left click at (40, 30) would.
            typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(levelView.Viewport, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 40, 30, 0) });
            // The recorded sender is the LevelView, not the viewport, and the coordinates pass
            // through unchanged.
            Assert.Equal(new[] { "down LevelView 40,30" }, mode.Events);

            m_Plugins.GetPlugin<GridPlugin>().ShowGrid(true);
            // The overlay is found by type name among the open forms, and Single requires exactly
            // one of them.
            Form overlay = Application.OpenForms.Cast<Form>().Single(form => form.GetType().Name == "GridOverlay");
            Assert.Same(levelView, overlay.Owner);
            // The overlay follows the level view's client size, which comes from the 900 by 600
            // window.
            Assert.Equal(levelView.ClientSize, overlay.ClientSize);
        }

        [Fact]
        public void TheStoryEditorsPanels_DockInTheMainDockPanel()
        {
            // Its Start puts the View menu's item up, which the menu bar service binds to the WPF
            // window: Mono can't load that, so the item's handler is called as its click calls it.
            StoryPlugin.StoryEditorPlugin plugin = new StoryPlugin.StoryEditorPlugin();
            m_Plugins.AddPlugin(plugin);
            // ShowEditor is non-public and takes no arguments.
            typeof(StoryPlugin.StoryEditorPlugin).GetMethod("ShowEditor", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(plugin, null);

            StoryPlugin.StoryEditorBackend story = StoryPlugin.StoryEditorBackend.Instance;
            // The order of this array sets the expected dock states below: the file explorer on
            // the left, the text editor as a document and the error window at the bottom.
            var panels = new WeifenLuo.WinFormsUI.Docking.DockContent[] { story.FileExplorer, story.TextEditor, story.ErrorWindow };
            Assert.All(panels, panel => Assert.Same(ToolFramework.Instance.MainDockPanel, panel.DockPanel));
            Assert.Equal(new[] { DockState.DockLeft, DockState.Document, DockState.DockBottom }, panels.Select(panel => panel.DockHandler.DockState).ToArray());
            // Each panel is also registered with the panel service under its own Name.
            Assert.All(panels, panel => Assert.Same(panel, m_Services.GetService<PanelService>().GetPanel(panel.Name)));
        }

        [Fact]
        public void LeavingTheFirstModeBeforeALevelIsLoaded_LeavesNoModeActive()
        {
            // As the grid panel's ruler button does: on, then back to the previous mode, which
            // is none while no level has loaded.
            InteractionModeService modes = m_Services.GetService<InteractionModeService>();
            // A null sender is fine here, since RecordingMode only stores it.
            modes.Activate(new RecordingMode(null));
            // No mode was active before the first one, so going back leaves the service with none.
            modes.ActivatePreviousInteractionMode();
            Assert.Null(modes.CurrentInteractionMode);
        }

        [Fact]
        public unsafe void ThePickerShowsUnlessTheProjectArgumentNamesAProject()
        {
            string name = m_Project;
            // The module is created in memory under the test's project name, so a later
            // OpenProject with that name finds it.
            ls.Globals.ModuleManager_CreateModule(FrameworkPlugin.ModManager, name, "Adventure", Guid.NewGuid().ToString());
            DortaLor.ProjectPlugin projects = m_Plugins.GetPlugin<DortaLor.ProjectPlugin>();

            // No such project: the picker shows; closing it loads nothing.
            List<string> shown = new List<string>();
            // OpenProject does not return while the modal picker is open, so a WinForms timer
            // ticking every 100 ms on the UI thread records and closes every modal form; ToList
            // copies OpenForms first, because Close changes that collection during the loop.
            using (Timer closer = new Timer { Interval = 100 })
            {
                closer.Tick += (sender, e) =>
                {
                    foreach (Form form in Application.OpenForms.Cast<Form>().Where(form => form.Modal).ToList())
                    {
                        shown.Add(form.GetType().Name);
                        form.Close();
                    }
                };
                closer.Start();
                // Prefixing the name gives a project that does not exist, which makes the picker
                // show.
                ToolFramework.Instance.Arguments["project"] = "Missing" + name;
                GlassesStart.OpenProject(m_Plugins);
            }
            // Exactly one modal form opened, and it was the project browser.
            Assert.Equal(new[] { "EditorBrowser" }, shown);
            Assert.Null(projects.GetActiveProject());
            // Closing the picker leaves the framework plugin's active frame on the render form.
            Assert.Same(ToolFramework.Instance.RenderForm, m_Plugins.GetPlugin<FrameworkPlugin>().ActiveFrame);

            // The timer has been disposed by now, so this call returns only if no picker opens for
            // an existing project.
            ToolFramework.Instance.Arguments["project"] = name;
            GlassesStart.OpenProject(m_Plugins);
            Assert.Equal(name, projects.GetActiveProject().GetName());
        }

        /// <summary>
        /// A mode that records mouse down and up as text and ignores every other input; its
        /// Activate, Deactivate and RequestActivated always succeed, and IsActive is always true.
        /// </summary>
        class RecordingMode : IInteractionMode
        {
            public readonly List<string> Events = new List<string>();
            public RecordingMode(object sender) { Sender = sender; }
            public object Sender { get; }
            public string Name { get { return "Recording"; } }
            public Image Icon { get { return null; } }
            public string ToolTip { get { return Name; } }
            public bool IsActive { get { return true; } }
            public InteractionModeButton Button { get; set; }
            public object Options { get { return null; } }
            public bool Activate() { return true; }
            public bool Deactivate() { return true; }
            public bool RequestActivated() { return true; }
            public void MouseUp(object sender, MouseEventArgs e) { Events.Add("up " + sender.GetType().Name); }
            /// <summary>
            /// Records, for example, "down LevelView 40,30": the sender's type name, then the x and
            /// y of the event.
            /// </summary>
            public void MouseDown(object sender, MouseEventArgs e) { Events.Add("down " + sender.GetType().Name + " " + e.X + "," + e.Y); }
            public void DoubleClick(object sender, MouseEventArgs e) { }
            public void MouseMove(object sender, MouseEventArgs e) { }
            public void MouseDrag(object sender, DragEventArgs e) { }
            public void MouseWheel(object sender, MouseEventArgs e) { }
            public void DragDrop(object sender, DragEventArgs e) { }
            public void DragEnter(object sender, DragEventArgs e) { }
            public void DragLeave(object sender, EventArgs e) { }
            public void KeyPress(object sender, KeyPressEventArgs e) { }
            public void KeyDown(object sender, KeyEventArgs e) { }
            public void KeyUp(object sender, KeyEventArgs e) { }
            public unsafe void ProcessKeys(byte* keys, float deltaTime) { }
            public void Update(double currentTime, float deltaTime) { }
        }
    }
}
