using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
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
    /// Editing a loaded level as the start joins it: GlassesStart's framework parts (the level's
    /// picker, the auto-save settings), the services of StartServices with the main dock panel and
    /// its layout menu items, the game, project, level and auto-save plugins, a project opened as
    /// the start opens it and a level of it loaded. The select mode's toolbar button is a WPF view
    /// model, so Mono loads no interaction mode: a click is followed through what the select mode
    /// calls. The tick service's idle check calls user32, so the auto-save is ticked as it ticks it.
    /// </summary>
    [Collection("AlnoTix framework")]
    public unsafe class LevelEditingTests : IDisposable
    {
        readonly string m_Root = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "editing-" + Guid.NewGuid().ToString("N"));
        readonly string m_Project = "Edit" + Guid.NewGuid().ToString("N");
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
        readonly string m_OldAutoSaveDataPath = ToolFramework.Instance.AutoSaveDataPath;
        readonly double m_OldAutoSaveInterval = ToolFramework.Instance.AutoSaveInterval;
        readonly int m_OldAutoSaveCount = ToolFramework.Instance.AutoSaveCount;
        readonly string m_OldDataHome = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
        readonly string m_OldDirectory = Environment.CurrentDirectory;
        readonly Form m_Window = new Form { ClientSize = new Size(900, 600) };
        readonly MenuStrip m_Menu = new MenuStrip();
        readonly ToolStripMenuItem[] m_LayoutItems;
        readonly ServiceManager m_Services = new ServiceManager();
        readonly PluginService m_Plugins = new PluginService();
        readonly EoCPluginClass m_Game = (ToolFramework.Instance.Game as EoCPluginClass) ?? new EoCPluginClass();
        readonly EntityController m_Objects = new EntityController("Level editing test objects");
        readonly List<MLightProbe> m_Probes = new List<MLightProbe>();
        readonly string m_LevelFile;

        public LevelEditingTests()
        {
            Directory.CreateDirectory(m_Root);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", m_Root);
            Environment.CurrentDirectory = m_Root;
            GlassesStart.SetFrameworkParts();
            DeleteAutoSaves();

            ToolFramework.Instance.ServiceManagerInstance = m_Services;
            m_Services.AddService(new CommandService());
            m_Services.AddService(m_Plugins);
            m_Services.AddService(new PanelService());
            m_Window.Controls.Add(GlassesStart.CreateMainDockPanel());
            m_Services.AddService(new InteractionModeService());
            m_Services.AddService(new ToolBarService());
            MenuBarService menuBar = new MenuBarService();
            m_Services.AddService(menuBar);
            menuBar.SetMenuStrip(m_Menu);
            m_LayoutItems = GlassesStart.CreateLayoutMenuItems();
            foreach (IService service in new IService[] { new OptionService(), new SideBarService(), new TickService(), new ErrorService(), new SaveService(), new RightClickService(), new FileEventService(), new ShortcutService() })
                m_Services.AddService(service);

            m_Plugins.AddPlugin(new FrameworkPlugin());
            m_Plugins.AddPlugin(m_Game);
            m_Plugins.AddPlugin(new DortaLor.ProjectPlugin(new BrowserPluginHelper()));
            m_Plugins.AddPlugin(new LevelPlugin());
            m_Plugins.AddPlugin(new AutoSavePlugin());
            Assert.True(m_Services.GetService<CommandService>().Start());
            Assert.True(m_Plugins.GetPlugin<AutoSavePlugin>().Start());
            m_Window.Show();

            // The project, opened as the start opens it, and its level Town with a file of its own.
            ls.Globals.ModuleManager_CreateModule(FrameworkPlugin.ModManager, m_Project, "Adventure", Guid.NewGuid().ToString());
            ToolFramework.Instance.Arguments["project"] = m_Project;
            GlassesStart.OpenProject(m_Plugins);
            string levelFolder = System.IO.Path.Combine(ToolFramework.Instance.GameDataPath, "Mods", m_Project, "Levels", "Town");
            Directory.CreateDirectory(levelFolder);
            m_LevelFile = System.IO.Path.Combine(levelFolder, "Town.lsx");
            File.WriteAllText(m_LevelFile, "first");
            Assert.True(m_Plugins.GetPlugin<LevelPlugin>().LoadLevel("Town"));
        }

        public void Dispose()
        {
            m_Game.UnloadLevel();
            foreach (MLightProbe probe in m_Probes)
                MLightProbeManager.Instance.RemoveObject(probe);
            m_Objects.Clear();
            m_Objects.Dispose();
            m_Game.SetWindowHandle(IntPtr.Zero);
            m_Window.Dispose();
            DeleteAutoSaves();
            Directory.Delete(System.IO.Path.Combine(ToolFramework.Instance.GameDataPath, "Mods", m_Project), true);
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
            ToolFramework.Instance.AutoSaveDataPath = m_OldAutoSaveDataPath;
            ToolFramework.Instance.AutoSaveInterval = m_OldAutoSaveInterval;
            ToolFramework.Instance.AutoSaveCount = m_OldAutoSaveCount;
            Environment.CurrentDirectory = m_OldDirectory;
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", m_OldDataHome);
            Directory.Delete(m_Root, true);
        }

        static void DeleteAutoSaves()
        {
            string autoSaves = System.IO.Path.Combine(ToolFramework.Instance.EditorDataPath, ToolFramework.Instance.AutoSaveDataPath);
            if (Directory.Exists(autoSaves))
                Directory.Delete(autoSaves, true);
        }

        LevelView View
        {
            get { return (LevelView)ToolFramework.Instance.RenderForm; }
        }

        // A box light probe of the level, on a template of the engine stand-in.
        MLightProbe AddProbe(Vector3 position)
        {
            ls.LightProbeTemplate* template = (ls.LightProbeTemplate*)Marshal.AllocHGlobal(sizeof(ls.LightProbeTemplate));
            *template = new ls.LightProbeTemplate();
            template->LightProbeShape = ls.ELightProbeShape.Box;
            template->Size = new ls.Vector3 { x = 1, y = 1, z = 1 };
            template->GameObjectTemplate.mLevelName.Set(m_Game.CurrentLevel);
            MLightProbe probe = new MLightProbe(MLightProbeManager.Instance, (ls.GameObjectTemplate*)template);
            probe.Position = position;
            MLightProbeManager.Instance.AddObject(probe, false);
            m_Probes.Add(probe);
            return probe;
        }

        void Press(Keys keys)
        {
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(View.Viewport, new object[] { new KeyEventArgs(keys) });
        }

        // The menu's items; the menu bar service binds menu shortcuts to the WPF window as it adds
        // an item, so Mono does not add them.
        ToolStripMenuItem LayoutItem(string name)
        {
            return m_LayoutItems.Single(item => item.Name == name);
        }

        [Fact]
        public void AClickAndABoxInTheLevelView_PickTheLevelsObjectsUnderThem()
        {
            MLightProbe crate = AddProbe(new Vector3(0, 0, 10));
            MLightProbe barrel = AddProbe(new Vector3(2, 0, 10));
            AddProbe(new Vector3(0, 0, -10));
            // The user looks from the origin along +Z.
            ((DortaLor.Camera)ToolFramework.Instance.CurrentCamera).GetCameraController()->LookAt(new ls.Vector3(), new ls.Vector3 { z = 1 });
            Size size = View.ClientSize;
            Assert.Equal(new Point(size.Width, size.Height), m_Game.WindowDimension);
            int selections = new SelectOptions().GetSelections();

            // What the select mode's MouseUp does for a click in the middle of the view.
            Ray ray = ToolFramework.Instance.CurrentCamera.WindowPointToRay(size.Width / 2, size.Height / 2);
            Assert.Same(crate, ToolFramework.Instance.RayCaster.Pick(ray, true, selections).TargetObject);
            // A click in a corner hits nothing.
            Assert.False(ToolFramework.Instance.RayCaster.Pick(ToolFramework.Instance.CurrentCamera.WindowPointToRay(2, 2), true, selections).Hit);

            // And for a box dragged over the whole view, then over its left half.
            List<Entity> all = ToolFramework.Instance.BoxPicker.BoxPick(0, 0, size.Width, size.Height, selections).Select(r => r.TargetObject).ToList();
            // The object behind the camera is left out.
            Assert.True(new HashSet<Entity> { crate, barrel }.SetEquals(all.Where(e => m_Probes.Contains(e))));
            List<Entity> left = ToolFramework.Instance.BoxPicker.BoxPick(0, 0, size.Width / 2 + 5, size.Height, selections).Select(r => r.TargetObject).ToList();
            Assert.Contains(crate, left);
            Assert.DoesNotContain(barrel, left);
        }

        [Fact]
        public void CtrlZAndCtrlYInTheLevelView_UndoAndRedoAnEdit_ButNotTheNamingAtCreation()
        {
            PlacedEntity crate = new PlacedEntity(m_Objects, "Crate", new Vector3(0, 0, 0));
            crate.LevelName = m_Game.CurrentLevel;
            m_Objects.AddObject(crate, false);

            crate.Name = "Barrel";
            Press(Keys.Z);
            Assert.Equal("Barrel", crate.Name);

            Press(Keys.Control | Keys.Z);
            Assert.Equal("Crate", crate.Name);
            Press(Keys.Control | Keys.Z);
            Assert.Equal("Crate", crate.Name);

            Press(Keys.Control | Keys.Y);
            Assert.Equal("Barrel", crate.Name);
        }

        [Fact]
        public void EachAutoSaveTick_CopiesTheLevelIntoTheNextOfThreeSlots()
        {
            AutoSavePlugin autoSave = m_Plugins.GetPlugin<AutoSavePlugin>();
            string slots = System.IO.Path.Combine(ToolFramework.Instance.EditorDataPath, "AutoSave");

            // Every five minutes of ticks.
            foreach (double time in new double[] { 0, 299, 301, 602, 903 })
                autoSave.Update(time, 0);
            foreach (string slot in new[] { "0", "1", "2" })
                Assert.Equal("first", File.ReadAllText(System.IO.Path.Combine(slots, slot, "Town.lsx")));

            File.WriteAllText(m_LevelFile, "second");
            autoSave.Update(1204, 0);
            Assert.Equal("second", File.ReadAllText(System.IO.Path.Combine(slots, "0", "Town.lsx")));
            Assert.Equal("first", File.ReadAllText(System.IO.Path.Combine(slots, "1", "Town.lsx")));
            Assert.Equal(3, Directory.GetDirectories(slots).Length);
        }

        [Fact]
        public void ASavedLayout_IsLoadedBackByTheLayoutMenuItems()
        {
            PanelService panels = m_Services.GetService<PanelService>();
            WeifenLuo.WinFormsUI.Docking.DockContent commandStack = panels.GetPanel("CommandStack");
            commandStack.Show(ToolFramework.Instance.MainDockPanel, DockState.DockRight);

            LayoutItem("SaveLayout").PerformClick();
            commandStack.DockState = DockState.DockLeft;
            LayoutItem("LoadLayout").PerformClick();

            Assert.Equal(DockState.DockRight, commandStack.DockHandler.DockState);
            Assert.Same(ToolFramework.Instance.MainDockPanel, View.DockPanel);
            Assert.Equal(DockState.Document, View.DockHandler.DockState);
        }
    }
}
