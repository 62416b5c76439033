using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AlnoTix;
using DortaLor;
using EoCPlugin;
using Glasses;
using WeifenLuo.WinFormsUI.Docking;
using Xunit;
using Vector3 = BelraLor.Vector3;

namespace Editor.Tests
{
    /// <summary>
    /// The decal painter in a loaded level, as PlacedObjectValuesTests brings the editor up (the
    /// game, project, items, decals, decal painter and level plugins; a project whose sword has a
    /// visual, opened at Town; the next run starts as a new process does). The painter's panel and
    /// mode are WPF, which Mono can't load: their handlers' calls are made as they make them.
    /// </summary>
    [Collection("AlnoTix framework")]
    public unsafe class DecalPainterTests : IDisposable
    {
        readonly string m_Root = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "decals-" + Guid.NewGuid().ToString("N"));
        readonly string m_Project = "Decals" + Guid.NewGuid().ToString("N");
        readonly ServiceManager m_OldServices = ToolFramework.Instance.ServiceManagerInstance;
        readonly string m_OldGameDataPath = ToolFramework.Instance.GameDataPath;
        readonly string m_OldEditorDataPath = ToolFramework.Instance.EditorDataPath;
        readonly string m_OldEngineDataPath = ls.Globals.GameDataPath;
        readonly IGroupIDGetter m_OldGroupIDGetter = ToolFramework.Instance.GroupIDGetter;
        readonly DockPanel m_OldDockPanel = ToolFramework.Instance.MainDockPanel;
        readonly Form m_OldRenderForm = ToolFramework.Instance.RenderForm;
        readonly ViewportPanel m_OldViewport = ToolFramework.Instance.Viewport;
        readonly IRayCaster m_OldRayCaster = ToolFramework.Instance.RayCaster;
        readonly IBoxPicker m_OldBoxPicker = ToolFramework.Instance.BoxPicker;
        readonly string m_OldDataHome = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
        readonly Form m_Window = new Form { ClientSize = new Size(900, 600) };
        readonly EoCPluginClass m_Game = (ToolFramework.Instance.Game as EoCPluginClass) ?? new EoCPluginClass();
        readonly Guid m_SwordRoot = Guid.NewGuid();
        readonly MPaintedDecalManager m_Painter = MPaintedDecalManager.Instance;
        PluginService m_Plugins;

        public DecalPainterTests()
        {
            Directory.CreateDirectory(m_Root);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", m_Root);
            m_Window.Show();
            foreach (EntityController controller in EntityController.AllControllers)
                controller.CleanSave();
            StartRun();
            string module = Guid.NewGuid().ToString();
            ls.Globals.ModuleManager_CreateModule(FrameworkPlugin.ModManager, m_Project, "Adventure", module);
            string bank = ITemplateManager.GetRootTemplateBank(FrameworkPlugin.MModManager.GetAvailableModWithGUID(module));
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(bank));
            File.WriteAllLines(bank, new[] { "Template\titem\t" + m_SwordRoot, "Name\tSword", "VisualID\t" + Guid.NewGuid() });
            Directory.CreateDirectory(System.IO.Path.Combine(ToolFramework.Instance.GameDataPath, "Mods", m_Project, "Levels", "Town"));
            OpenTown();
        }

        public void Dispose()
        {
            foreach (EntityController controller in EntityController.AllControllers)
                controller.CleanSave();
            SelectionManager.Instance.DeselectAll(null, true);
            m_Game.UnloadLevel();
            FrameworkPlugin.TemplateManager.Clear();
            m_Game.SetWindowHandle(IntPtr.Zero);
            m_Window.Dispose();
            foreach (string folder in new[] { "Mods", "Public" })
                Directory.Delete(System.IO.Path.Combine(ToolFramework.Instance.GameDataPath, folder, m_Project), true);
            Directory.Delete(System.IO.Path.Combine(ToolFramework.Instance.EditorDataPath, "Mods", m_Project), true);
            ToolFramework.Instance.Arguments.Remove("project");
            ToolFramework.Instance.ServiceManagerInstance = m_OldServices;
            ToolFramework.Instance.GameDataPath = m_OldGameDataPath;
            ToolFramework.Instance.EditorDataPath = m_OldEditorDataPath;
            ls.Globals.GameDataPath = m_OldEngineDataPath;
            ToolFramework.Instance.GroupIDGetter = m_OldGroupIDGetter;
            ToolFramework.Instance.MainDockPanel = m_OldDockPanel;
            ToolFramework.Instance.RenderForm = m_OldRenderForm;
            ToolFramework.Instance.Viewport = m_OldViewport;
            ToolFramework.Instance.RayCaster = m_OldRayCaster;
            ToolFramework.Instance.BoxPicker = m_OldBoxPicker;
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", m_OldDataHome);
            Directory.Delete(m_Root, true);
        }

        void StartRun()
        {
            GlassesStart.SetFrameworkParts();
            ServiceManager services = new ServiceManager();
            ToolFramework.Instance.ServiceManagerInstance = services;
            m_Plugins = new PluginService();
            services.AddService(new CommandService());
            services.AddService(m_Plugins);
            services.AddService(new PanelService());
            m_Window.Controls.Clear();
            m_Window.Controls.Add(GlassesStart.CreateMainDockPanel());
            services.AddService(new ToolBarService());
            MenuBarService menuBar = new MenuBarService();
            services.AddService(menuBar);
            menuBar.SetMenuStrip(new MenuStrip());
            foreach (IService service in new IService[] { new OptionService(), new SideBarService(), new TickService(), new ErrorService(), new SaveService(), new RightClickService(), new FileEventService(), new ShortcutService() })
                services.AddService(service);
            // The decal painter plugin's start puts its WPF tool button up; it is not started.
            foreach (IPlugin plugin in new IPlugin[] { new FrameworkPlugin(), m_Game, new DortaLor.ProjectPlugin(new BrowserPluginHelper()), new ItemsPlugin(), new DecalPlugin(), new DecalPainterPlugin(), new LevelPlugin() })
                m_Plugins.AddPlugin(plugin);
            Assert.True(services.GetService<CommandService>().Start());
            Assert.True(m_Plugins.GetPlugin<ItemsPlugin>().Start());
            Assert.True(m_Plugins.GetPlugin<DecalPlugin>().Start());
        }

        void OpenTown()
        {
            ToolFramework.Instance.Arguments["project"] = m_Project;
            GlassesStart.OpenProject(m_Plugins);
            Assert.True(m_Plugins.GetPlugin<LevelPlugin>().LoadLevel("Town"));
        }

        // What the painter mode's MouseDown does for a click in the middle of the level view,
        // with the camera looking down onto the sword from above.
        void Click()
        {
            ((DortaLor.Camera)ToolFramework.Instance.CurrentCamera).GetCameraController()->LookAt(new ls.Vector3 { y = 10, z = -1 }, new ls.Vector3());
            Size size = ToolFramework.Instance.RenderForm.ClientSize;
            m_Painter.PlacePreviewDecal(ToolFramework.Instance.CurrentCamera.WindowPointToRay(size.Width / 2, size.Height / 2));
        }

        static MDecal[] Decals
        {
            get { return MDecalManager.Instance.Objects.Values.OfType<MDecal>().ToArray(); }
        }

        [Fact]
        public void APainterClick_PlacesAPaintedDecalOnTheLevelWhereTheRayHits_AsOneUndoStep()
        {
            EntityRegistry.Instance.CreateObjectAt(m_SwordRoot, new Vector3(0, 0, 0), true, false);
            // The panel's material list, size key presses and random rotation; nothing is placed
            // before Check out, nor without a material.
            m_Painter.PreviewDecalMaterial = "Mud";
            m_Painter.PreviewDecalSize = 0.4f;
            m_Painter.PreviewDecalDepth = 0.4f;
            m_Painter.PreviewDecalRandomRotationEnabled = true;
            m_Painter.PreviewDecalRandomRotationMin = 10;
            m_Painter.PreviewDecalRandomRotationMax = 40;
            Click();
            m_Painter.OpenForEdit();
            m_Painter.PreviewDecalMaterial = null;
            Click();
            Assert.Empty(Decals);

            m_Painter.PreviewDecalMaterial = "Mud";
            Click();
            MDecal decal = Assert.Single(Decals);
            Assert.Equal(EDecalType.EDecalType_DecalPainted, decal.DecalType);
            Assert.NotEmpty(decal.DecalUUID);
            Assert.Equal("Mud", decal.Material);
            Assert.Equal(0.4f, decal.DecalSize);
            Assert.Equal(0.4f, decal.DecalDepth);
            Assert.InRange(decal.Rotation.Y, 10, 40);
            // On the top of the sword's box, its two triangles projected on.
            Assert.Equal(0.5f, decal.Position.Y, 3);
            Assert.Equal(2, m_Painter.GetTotalPolygonCount());
            ListView list = (ListView)ToolFramework.Instance.ServiceManagerInstance.GetService<PanelService>().GetPanel("DecalPanel").Controls.Find("m_lstPalettes", true)[0];
            Assert.Single(list.Items);

            CommandService commands = ToolFramework.Instance.ServiceManagerInstance.GetService<CommandService>();
            commands.Undo();
            Assert.Empty(Decals);
            Assert.Equal(0, m_Painter.GetTotalPolygonCount());
            commands.Redo();
            Assert.Same(decal, Assert.Single(Decals));
        }

        [Fact]
        public void PlacedDecals_TakeAReplacedMaterial_AreRegeneratedWhereTheyStand_AndComeBackInTheNextRun()
        {
            EntityRegistry.Instance.CreateObjectAt(m_SwordRoot, new Vector3(0, 0, 0), true, false);
            m_Painter.OpenForEdit();
            m_Painter.PreviewDecalRandomRotationEnabled = false;
            m_Painter.PreviewDecalSize = 0.4f;
            m_Painter.PreviewDecalDepth = 0.4f;
            m_Painter.PreviewDecalMaterial = "Mud";
            Click();
            m_Painter.PreviewDecalMaterial = "Blood";
            Click();
            Assert.Equal(4, m_Painter.GetTotalPolygonCount());
            string[] ids = Decals.Select(d => d.DecalUUID).OrderBy(id => id).ToArray();

            m_Painter.ReplaceMaterial("Mud", "Moss");
            Assert.Equal(new[] { "Blood", "Moss" }, Decals.Select(d => d.Material).OrderBy(m => m));
            // Moved off the sword: its polygons stay until it is generated again.
            MDecal moved = Decals.Single(d => d.Material == "Moss");
            moved.Position = new Vector3(5, 0, 0);
            Assert.Equal(4, m_Painter.GetTotalPolygonCount());
            m_Painter.RegenerateDecal(moved.DecalUUID);
            Assert.Equal(2, m_Painter.GetTotalPolygonCount());

            // The panel's Save all, then the next run.
            MDecalManager.Instance.Save();
            m_Painter.Save();
            SelectionManager.Instance.DeselectAll(null, true);
            m_Game.UnloadLevel();
            ProjectRunsTests.DropEngineState();
            StartRun();
            OpenTown();
            // What the game's LevelStarted hands the plugins (the game joined the first run's services).
            m_Plugins.GetPlugin<DecalPainterPlugin>().OnLevelStarted(null, EventArgs.Empty);
            Assert.Equal(ids, Decals.Select(d => d.DecalUUID).OrderBy(id => id));
            Assert.All(Decals, d => Assert.Equal(EDecalType.EDecalType_DecalPainted, d.DecalType));
            Assert.Equal(new Vector3(5, 0, 0), Decals.Single(d => d.Material == "Moss").Position);
            Assert.Equal(2, m_Painter.GetTotalPolygonCount());
        }
    }
}
