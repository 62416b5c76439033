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
    /// its layout menu items, the game, project, characters, items, lights, triggers, terrain, level, OBJ
    /// exporter and auto-save plugins, a project (with root templates in its files) opened as
    /// the start opens it and a level of it loaded. The select mode's toolbar button is a WPF view
    /// model, so Mono loads no interaction mode: a click is followed through what the select mode
    /// calls. The tick service's idle check calls user32, so the auto-save is ticked as it ticks it.
    /// </summary>
    [Collection("AlnoTix framework")]
    public unsafe partial class LevelEditingTests : IDisposable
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
        readonly Guid m_SwordRoot = Guid.NewGuid(), m_HeroRoot = Guid.NewGuid(), m_RockRoot = Guid.NewGuid(), m_AreaRoot = Guid.NewGuid(), m_LampRoot = Guid.NewGuid(), m_GroundRoot = Guid.NewGuid();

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
            foreach (IPlugin plugin in new IPlugin[] { new TerrainPlugin(), new AIPlugin(), new CharactersPlugin(), new ItemsPlugin(), new LightPlugin(), new TriggersPlugin(), new LevelPlugin(), new OBJExporterPlugin(), new AutoSavePlugin() })
                m_Plugins.AddPlugin(plugin);
            Assert.True(m_Services.GetService<CommandService>().Start());
            Assert.True(m_Plugins.GetPlugin<AutoSavePlugin>().Start());
            // Their starts make the controllers of characters and items and the lights panel (the
            // triggers plugin's Init makes the triggers'); the triggers plugin's and the OBJ
            // exporter's starts put WPF tool modes and menu shortcuts up, which Mono can't load.
            Assert.True(m_Plugins.GetPlugin<CharactersPlugin>().Start());
            Assert.True(m_Plugins.GetPlugin<ItemsPlugin>().Start());
            Assert.True(m_Plugins.GetPlugin<LightPlugin>().Start());
            m_Window.Show();

            // The project, with root templates in its files (a sword and a hero with visuals, a rock
            // without, an area trigger, a lamp, a terrain), opened as the start opens it, and its level Town with a
            // file of its own.
            string module = Guid.NewGuid().ToString();
            ls.Globals.ModuleManager_CreateModule(FrameworkPlugin.ModManager, m_Project, "Adventure", module);
            string bank = ITemplateManager.GetRootTemplateBank(FrameworkPlugin.MModManager.GetAvailableModWithGUID(module));
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(bank));
            File.WriteAllLines(bank, new[]
            {
                "Template\titem\t" + m_SwordRoot, "Name\tSword", "VisualID\t" + Guid.NewGuid(),
                "Template\tcharacter\t" + m_HeroRoot, "Name\tHero", "VisualID\t" + Guid.NewGuid(),
                "Template\titem\t" + m_RockRoot, "Name\tRock",
                "Template\ttrigger\t" + m_AreaRoot, "Name\tArea",
                "Template\tlight\t" + m_LampRoot, "Name\tLamp",
                "Template\tterrain\t" + m_GroundRoot, "Name\tGround",
            });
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
            SelectionManager.Instance.DeselectAll(null, true);
            // Answered No at the save prompt: the controllers keep no save task into the next test.
            m_Services.GetService<SaveService>().CancelSaveTasks();
            m_Game.UnloadLevel();
            foreach (MLightProbe probe in m_Probes)
                MLightProbeManager.Instance.RemoveObject(probe);
            m_Objects.Clear();
            m_Objects.Dispose();
            FrameworkPlugin.TemplateManager.Clear();
            m_Game.SetWindowHandle(IntPtr.Zero);
            m_Window.Dispose();
            DeleteAutoSaves();
            Directory.Delete(System.IO.Path.Combine(ToolFramework.Instance.GameDataPath, "Mods", m_Project), true);
            Directory.Delete(System.IO.Path.Combine(ToolFramework.Instance.GameDataPath, "Public", m_Project), true);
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
        public void AClickOnAPlacedItemAndOnAPlacedCharacter_PicksEach_AndABoxOverBoth_TakesBoth()
        {
            MItem sword = Place<MItem>(m_SwordRoot, new Vector3(-1, 0, 8));
            MCharacter hero = Place<MCharacter>(m_HeroRoot, new Vector3(1, 0, 8));
            ((DortaLor.Camera)ToolFramework.Instance.CurrentCamera).GetCameraController()->LookAt(new ls.Vector3(), new ls.Vector3 { z = 1 });
            Size size = View.ClientSize;
            int selections = new SelectOptions().GetSelections();

            // What the select mode's MouseUp does for a click on each where the view shows it.
            foreach (Entity placed in new Entity[] { sword, hero })
            {
                Vector3 screen = ToolFramework.Instance.CurrentCamera.Project(placed.Position);
                Ray ray = ToolFramework.Instance.CurrentCamera.WindowPointToRay((int)((screen.X + 1) * 0.5f * size.Width), (int)((1 - screen.Y) * 0.5f * size.Height));
                Assert.Same(placed, ToolFramework.Instance.RayCaster.Pick(ray, true, selections).TargetObject);
            }
            List<Entity> boxed = ToolFramework.Instance.BoxPicker.BoxPick(0, 0, size.Width, size.Height, selections).Select(r => r.TargetObject).ToList();
            Assert.Contains(sword, boxed);
            Assert.Contains(hero, boxed);
        }

        [Fact]
        public void TheSavePromptAtExit_NamesTheItemsAndTheCharactersTasks()
        {
            Place<MItem>(m_SwordRoot, new Vector3(1, 0, 2));
            Place<MCharacter>(m_HeroRoot, new Vector3(4, 0, 0));

            // What the save service's Stop asks as the editor closes; cancelled, so it stays open.
            string message = null;
            ProjectPluginTests.Answering(box => { message = (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box); box.Close(); },
                () => Assert.False(m_Services.GetService<SaveService>().Stop()));
            Assert.Contains("  - Items\n", message);
            Assert.Contains("  - Characters\n", message);
            Assert.DoesNotContain("  - \n", message);
        }

        [Fact]
        public void ALightRenamed_ShowsItsNewNameInTheLightsPanel()
        {
            MPointLight lamp = Place<MPointLight>(m_LampRoot, new Vector3(0, 0, 0));
            ListView rows = (ListView)m_Services.GetService<PanelService>().GetPanel("LightPanel").Controls.Find("m_lstPalettes", true)[0];
            string placedName = lamp.Name;

            // The world outliner's rename, then its undo.
            Assert.True(lamp.Rename("Lantern"));
            Assert.Equal(new[] { "Lantern" }, rows.Items.Cast<ListViewItem>().Select(row => row.Text));
            Press(Keys.Control | Keys.Z);
            Assert.Equal(new[] { placedName }, rows.Items.Cast<ListViewItem>().Select(row => row.Text));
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
        public void ALevelObjectsRename_IsUndoneAndRedoneInItsEngineTemplate_AndLaterEditsAreRecorded()
        {
            MLightProbe probe = AddProbe(new Vector3(0, 0, 0));
            probe.GetTemplate()->mName.Set("Probe");
            // The world outliner's rename.
            Assert.True(probe.Rename("Lamp"));

            Press(Keys.Control | Keys.Z);
            Assert.Equal("Probe", new string(probe.GetTemplate()->mName.mData));
            Press(Keys.Control | Keys.Y);
            Assert.Equal("Lamp", probe.Name);

            probe.Intensity = 4;
            Press(Keys.Control | Keys.Z);
            Assert.Equal(0, probe.Intensity);
            Assert.Equal("Lamp", probe.Name);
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

        // The object placed from the root template at the position, as the creation mode places it.
        T Place<T>(Guid root, Vector3 position) where T : Entity
        {
            return (T)EntityRegistry.Instance.CreateObjectAt(root, position, true, false);
        }

        // The eight corners of the one-metre box around the position, as OBJ vertex lines.
        static HashSet<string> BoxVertices(float x, float y, float z)
        {
            HashSet<string> corners = new HashSet<string>();
            foreach (float dx in new[] { -0.5f, 0.5f })
                foreach (float dy in new[] { -0.5f, 0.5f })
                    foreach (float dz in new[] { -0.5f, 0.5f })
                        corners.Add(string.Format(System.Globalization.CultureInfo.InvariantCulture, "v {0} {1} {2}", x + dx, y + dy, z + dz));
            return corners;
        }

        [Fact]
        public void ExportSelectedObjects_WritesTheBoxOfEachSelectedObjectWithAVisual_WhereItStands()
        {
            MItem sword = Place<MItem>(m_SwordRoot, new Vector3(1, 0, 2));
            MCharacter hero = Place<MCharacter>(m_HeroRoot, new Vector3(4, 0, 0));
            MItem rock = Place<MItem>(m_RockRoot, new Vector3(0, 0, 0));
            hero.Position = new Vector3(6, 1, 0);
            string file = System.IO.Path.Combine(m_Root, "export.obj");

            // What Tools > Export selected objects(.obj)... does (the plugin's Start adds it to the
            // menu, which binds menu shortcuts to the WPF window).
            typeof(OBJExporterPlugin).GetMethod("CreateExportDialog", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(m_Plugins.GetPlugin<OBJExporterPlugin>(), new object[] { null, EventArgs.Empty });
            OBJExportDialog dialog = Application.OpenForms.OfType<OBJExportDialog>().Single();
            try
            {
                dialog.Controls.Find("txtExportPath", true)[0].Text = file;
                ((CheckBox)dialog.Controls.Find("cbFlipZ", true)[0]).Checked = false;
                Button export = (Button)dialog.Controls.Find("btnExport", true)[0];
                // A click on Export, with the message it reports (null when none).
                Func<string> exportClick = () =>
                {
                    string message = null;
                    ProjectPluginTests.Answering(box => { message = (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box); box.Close(); }, export.PerformClick);
                    return message;
                };

                // Nothing selected: reported, and nothing written.
                Assert.Equal("None of the selected objects has a mesh to export.", exportClick());
                Assert.False(File.Exists(file));

                SelectionManager.Instance.Select(null, new List<ISelectable> { sword, rock, hero }, true);
                Assert.Equal("Object count: 3", dialog.Controls.Find("lblObjCount", true)[0].Text);
                Assert.Null(exportClick());
            }
            finally
            {
                dialog.Close();
            }

            // Each under its name, its box's corners, then its twelve triangles, numbered across
            // the file; the rock has no visual, so no mesh: left out.
            string[] lines = File.ReadAllLines(file);
            Assert.Equal(42, lines.Length);
            Assert.Equal("g Sword", lines[0]);
            Assert.True(BoxVertices(1, 0, 2).SetEquals(lines.Skip(1).Take(8)));
            Assert.Equal("g Hero", lines[21]);
            Assert.True(BoxVertices(6, 1, 0).SetEquals(lines.Skip(22).Take(8)));
            List<string> faces = lines.Skip(9).Take(12).Concat(lines.Skip(30)).ToList();
            Assert.All(faces, line => Assert.StartsWith("f ", line));
            Assert.Equal(Enumerable.Range(1, 16), faces.SelectMany(line => line.Split(' ').Skip(1)).Select(int.Parse).Distinct().OrderBy(n => n));
        }

        [Fact]
        public void ATriggersShapeChangedThroughIt_IsInItsGameObjects_UntilItIsDeleted()
        {
            MEoCTrigger area = Place<MEoCTrigger>(m_AreaRoot, new Vector3(3, 0, 3));

            area.PhysicsType = ETriggerPhysicsType.Sphere;
            area.Radius = 2.5f;
            Assert.Equal(2.5f, ((GameObjects.SphereTriggerPhysics*)((GameObjects.Trigger*)area.GetClientGameObject())->AreaTRG)->Radius);

            area.PhysicsType = ETriggerPhysicsType.Polygon;
            area.TriggerHeight = 4.0f;
            foreach (ls.IGameObject* gameObject in new[] { area.GetClientGameObject(), area.GetServerGameObject() })
                Assert.Equal(4.0f, ((GameObjects.PolyTriggerPhysics*)((GameObjects.Trigger*)gameObject)->AreaTRG)->Height);

            Assert.True(MTriggerManager.Instance.Delete(area.GUID));
            Assert.True(area.GetClientGameObject() == null && area.GetServerGameObject() == null);
        }
    }
}
