/*
 * Builds a working editor for each test under a temporary game-data root: a new service manager,
 * the level-editing plugins, and a module whose root template bank holds a light probe, a decal
 * and a character. The constructor keeps the framework's previous services and data paths, and
 * Dispose restores them after unloading the level and removing the plugins. Each test loads the
 * module and usually Town through m_Game, places or makes objects, saves with m_Save, and checks
 * what a reload brings back. The tests read panels through PanelList and single objects through
 * Only.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AlnoTix;
using BelraLor;
using DortaLor;
using EoCPlugin;
using Xunit;

namespace Editor.Tests
{
    /// <summary>
    /// Root templates read from the project's files, objects placed from them in a level that is
    /// saved and loaded again, a prefab made from two of them, and a new root template made from
    /// the root template panel: the plugins as InitPlugins joins them, the services as
    /// StartServices registers them, the game stand-in loading the module and the level.
    /// </summary>
    [Collection("AlnoTix framework")]
    public class LevelTemplatesTests : IDisposable
    {
        /// <summary>
        /// A fresh temporary root for each instance; Dispose deletes it along with everything the
        /// tests wrote.
        /// </summary>
        private readonly string m_Root = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "level-templates-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The framework's previous state, read before the constructor changes it, so Dispose can
        /// put it back.
        /// </summary>
        private readonly ServiceManager m_OldServices = ToolFramework.Instance.ServiceManagerInstance;
        private readonly string m_OldGameDataPath = ToolFramework.Instance.GameDataPath;
        private readonly string m_OldEngineDataPath = ls.Globals.GameDataPath;
        private readonly PluginService m_Plugins = new PluginService();
        private readonly SaveService m_Save = new SaveService();
        // The game first, as InitPlugins creates it: the game's plugins listen to it.
        private readonly EoCPluginClass m_Game = (ToolFramework.Instance.Game as EoCPluginClass) ?? new EoCPluginClass();
        /// <summary>
        /// The array's order is both the order in which the plugins are added and the order in
        /// which they are started.
        /// </summary>
        private readonly IPlugin[] m_PluginList =
        {
            new FrameworkPlugin(), new RootTemplatePlugin(), new CharactersPlugin(), new ItemsPlugin(),
            new LightProbePlugin(), new InvalidObjectPlugin(), new DecalPlugin(), new DummyPlugin(), new WallConstructionPlugin(), new PrefabPlugin(),
        };
        private readonly string m_Module = Guid.NewGuid().ToString();
        /// <summary>
        /// New GUIDs for each instance are the three root templates' ids, which the tests use to
        /// place objects.
        /// </summary>
        private readonly Guid m_ProbeRoot = Guid.NewGuid(), m_DecalRoot = Guid.NewGuid(), m_HeroRoot = Guid.NewGuid();

        public unsafe LevelTemplatesTests()
        {
            Glasses.GlassesStart.SetFrameworkParts();
            // The trailing separator is added and the engine is given the same path, so the tool
            // and the engine read and write under one root.
            ToolFramework.Instance.GameDataPath = m_Root + System.IO.Path.DirectorySeparatorChar;
            ls.Globals.GameDataPath = ToolFramework.Instance.GameDataPath;
            ServiceManager services = new ServiceManager();
            ToolFramework.Instance.ServiceManagerInstance = services;
            services.AddService(m_Plugins);
            services.AddService(new PanelService());
            // The dock panel is made after the panel service is registered.
            Glasses.GlassesStart.CreateMainDockPanel();
            // No interaction mode service: the modes are WPF tool buttons, which Mono can't load.
            services.AddService(new ToolBarService());
            MenuBarService menuBar = new MenuBarService();
            // The menu bar service is given a strip before it is registered.
            menuBar.SetMenuStrip(new MenuStrip());
            services.AddService(menuBar);
            services.AddService(new SideBarService());
            services.AddService(new TickService());
            services.AddService(new ErrorService());
            services.AddService(m_Save);
            services.AddService(new RightClickService());
            services.AddService(new ShortcutService());
            ToolFramework.Instance.CurrentControlScheme = new ControlScheme();
            CommandService commands = new CommandService();
            services.AddService(commands);
            // The command service is started before any plugin starts.
            commands.Start();

            // Every plugin is added before any is started.
            foreach (IPlugin plugin in m_PluginList)
                m_Plugins.AddPlugin(plugin);
            // The light probe plugin's start puts a WPF tool button up, the wall construction
            // plugin's makes its panel's select mode (WPF tool buttons), the dummies' puts
            // View menu items up (the WPF menu), which Mono can't load. The invalid objects' start
            // registers its panel, then binds its menu item's shortcut to the WPF window.
            foreach (IPlugin plugin in m_PluginList)
            {
                // Because of the || short-circuit, Start is never called on the light probe, wall
                // construction or dummy plugins; every other plugin must return true, and the
                // invalid-object plugin must throw FileNotFoundException.
                if (plugin is InvalidObjectPlugin)
                    Assert.Throws<FileNotFoundException>(() => plugin.Start());
                else
                    Assert.True(plugin is LightProbePlugin || plugin is WallConstructionPlugin || plugin is DummyPlugin || plugin.Start());
            }

            // The project, with three root templates in its files.
            ls.Globals.ModuleManager_CreateModule(FrameworkPlugin.ModManager, "Templates" + Guid.NewGuid().ToString("N"), "Adventure", m_Module);
            // The new module is looked up by the GUID it was created with, and that gives the bank
            // path the project's root templates are written to.
            MModule module = FrameworkPlugin.MModManager.GetAvailableModWithGUID(m_Module);
            string bank = ITemplateManager.GetRootTemplateBank(module);
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(bank));
            // Each Template line gives a kind and a GUID, and the lines after it hold that
            // template's fields until the next Template line.
            File.WriteAllLines(bank, new[]
            {
                "Template\tlightProbe\t" + m_ProbeRoot, "Name\tProbe", "LightProbe\t1\t6\t0\tFalse\tTrue\t0\t0\t0\t0\t0\t0",
                "Template\tdecal\t" + m_DecalRoot, "Name\tPuddle", "VisualID\t" + Guid.Empty,
                "Template\tcharacter\t" + m_HeroRoot, "Name\tHero", "Stats\tHero_Stats",
            });
            // Each test starts with no level loaded.
            m_Game.UnloadLevel();
        }

        public void Dispose()
        {
            // Unloading comes first, before the selection, templates and plugins it may use are
            // cleared.
            m_Game.UnloadLevel();
            SelectionManager.Instance.DeselectAll(null, true);
            FrameworkPlugin.TemplateManager.Clear();
            foreach (IPlugin plugin in m_PluginList)
                m_Plugins.RemovePlugin(plugin);
            ToolFramework.Instance.ServiceManagerInstance = m_OldServices;
            ToolFramework.Instance.GameDataPath = m_OldGameDataPath;
            ls.Globals.GameDataPath = m_OldEngineDataPath;
            // An IOException on delete is ignored, so cleanup never fails a test.
            try { Directory.Delete(m_Root, true); } catch (IOException) { }
        }

        private static ListView PanelList(string panelName)
        {
            Control panel = ToolFramework.Instance.ServiceManagerInstance.GetService<PanelService>().GetPanel(panelName);
            // Panels of different kinds use the same list control name, so one helper serves them
            // all.
            return (ListView)panel.Controls.Find("m_lstPalettes", true)[0];
        }

        private static T Only<T>(EntityController controller) where T : Entity
        {
            // Assert.Single fails the test when the controller holds none or several objects of
            // that kind.
            return Assert.Single(controller.Objects.Values.OfType<T>());
        }

        [Fact]
        public void ObjectsPlacedFromTheProjectsRootTemplates_AndAPrefabOfTwo_ComeBackWhenTheSavedLevelLoadsAgain()
        {
            m_Game.LoadModule(m_Module);
            // All three templates from the bank appear in the root template panel once the module
            // loads.
            Assert.Equal(3, PanelList("RootTemplatePanel").Items.Count);
            Assert.True(m_Game.LoadLevel("Town"));

            // What the creation mode does on a click with a template chosen.
            MLightProbe probe = (MLightProbe)EntityRegistry.Instance.CreateObjectAt(m_ProbeRoot, new Vector3(1, 2, 3), true, false);
            MDecal decal = (MDecal)EntityRegistry.Instance.CreateObjectAt(m_DecalRoot, new Vector3(4, 0, 4), true, false);
            MCharacter hero = (MCharacter)EntityRegistry.Instance.CreateObjectAt(m_HeroRoot, new Vector3(8, 0, 0), true, false);
            Assert.Equal("Probe", probe.RootTemplate);
            // The placed probe takes its radius from the Probe template.
            Assert.Equal(6.0f, probe.Radius);
            Assert.Same(probe, Only<MLightProbe>(MLightProbeManager.Instance));
            Assert.Same(hero, Only<MCharacter>(MCharacterManager.Instance));
            // Set after placement, so the reload below shows that a change made on a placed object
            // is saved too.
            hero.Equipment = "EQ_Hero";
            Assert.Single(PanelList("CharactersPanel").Items);

            // The prefab wizard over the selection of the decal and the character.
            SelectionManager.Instance.Select(null, new List<ISelectable> { decal, hero }, true);
            using (CreatePrefabWizard wizard = new CreatePrefabWizard())
            {
                // The wizard is shown before its text box is filled and OK is clicked.
                wizard.Show();
                wizard.Controls.OfType<TextBox>().Single().Text = "Camp";
                wizard.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick();
            }
            MPrefab prefab = Only<MPrefab>(MPrefabManager.Instance);
            Assert.Equal("Camp", prefab.Name);
            // The prefab sits at the midpoint of its members: the decal at (4, 0, 4) and the hero
            // at (8, 0, 0) average to (6, 0, 2).
            Assert.Equal(new Vector3(6, 0, 2), prefab.Position);
            Assert.Equal(decal.GroupID, hero.GroupID);

            Assert.True(m_Save.PerformSaveTasks());
            // After the save, Town is among the levels a new LevelPlugin finds on disk.
            Assert.Contains("Town", new LevelPlugin().GetAvailableLevels(false));
            m_Game.UnloadLevel();
            // Unloading clears the managers, so the checks after the reload can only pass if the
            // objects were read back from the saved files.
            Assert.Empty(MLightProbeManager.Instance.Objects);
            Assert.Empty(MPrefabManager.Instance.Objects);

            Assert.True(m_Game.LoadLevel("Town"));
            probe = Only<MLightProbe>(MLightProbeManager.Instance);
            Assert.Equal(new Vector3(1, 2, 3), probe.Position);
            Assert.Equal("Probe", probe.RootTemplate);
            Assert.Equal(6.0f, probe.Radius);
            Assert.Equal(new Vector3(4, 0, 4), Only<MDecal>(MDecalManager.Instance).Position);
            hero = Only<MCharacter>(MCharacterManager.Instance);
            Assert.Equal("Hero", hero.RootTemplate);
            Assert.Equal("EQ_Hero", hero.Equipment);
            prefab = Only<MPrefab>(MPrefabManager.Instance);
            // Both lists are sorted first, so the comparison does not depend on the order the
            // prefab keeps.
            Assert.Equal(new[] { decal.GUID, hero.GUID }.OrderBy(g => g), prefab.GetObjects().OrderBy(g => g));
            Assert.Equal(3, PanelList("RootTemplatePanel").Items.Count);
        }

        [Fact]
        public void TheSavePrompt_NamesThePlacedDecalsAndDummies()
        {
            Guid dummyRoot = Guid.NewGuid();
            // The dummy template is added to the bank before the module loads, so it is read
            // together with the other three.
            File.AppendAllLines(ITemplateManager.GetRootTemplateBank(FrameworkPlugin.MModManager.GetAvailableModWithGUID(m_Module)), new[] { "Template\tdummy\t" + dummyRoot, "Name\tMarker" });
            m_Game.LoadModule(m_Module);
            Assert.True(m_Game.LoadLevel("Town"));
            EntityRegistry.Instance.CreateObjectAt(m_DecalRoot, new Vector3(4, 0, 4), true, false);
            EntityRegistry.Instance.CreateObjectAt(dummyRoot, new Vector3(5, 0, 4), true, false);
            // The tasks whose Info lines FlushSaveTasks' prompt lists.
            List<SaveTask> tasks = (List<SaveTask>)typeof(SaveService).GetField("m_SaveTasks", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(m_Save);
            // Subset allows other tasks in the queue, but Decals and Dummies must both be there.
            Assert.Subset(new HashSet<string>(tasks.Select(t => t.Info)), new HashSet<string> { "Decals", "Dummies" });
            // Every queued task must have an Info line for the prompt.
            Assert.DoesNotContain(tasks, t => string.IsNullOrEmpty(t.Info));
        }

        [Fact]
        public void ADeletedObject_StaysAwayWhenTheSavedLevelLoadsAgain_AndItsRootTemplateStays()
        {
            m_Game.LoadModule(m_Module);
            Assert.True(m_Game.LoadLevel("Town"));
            Entity kept = EntityRegistry.Instance.CreateObjectAt(m_ProbeRoot, new Vector3(1, 0, 0), true, false);
            Entity deleted = EntityRegistry.Instance.CreateObjectAt(m_ProbeRoot, new Vector3(2, 0, 0), true, false);
            // Both probes are saved first, so only the second save can leave the deleted one out.
            Assert.True(m_Save.PerformSaveTasks());

            Assert.True(MLightProbeManager.Instance.Delete(deleted.GUID));
            // Deleting a placed object leaves its root template in place.
            Assert.True(FrameworkPlugin.TemplateManager.Objects.ContainsKey(m_ProbeRoot));
            Assert.True(m_Save.PerformSaveTasks());
            m_Game.UnloadLevel();
            Assert.True(m_Game.LoadLevel("Town"));

            Assert.Equal(kept.GUID, Only<MLightProbe>(MLightProbeManager.Instance).GUID);
        }

        [Fact]
        public void AnObjectOfAKindNoControllerMakes_IsListedAsInvalid_KeptOnSave_AndLetGoOnUnload()
        {
            m_Game.LoadModule(m_Module);
            Guid fog = Guid.NewGuid();
            // The level's own bank is written before LoadLevel, with a fogVolume object in it that
            // no controller creates.
            string bank = MGameObjectController.GetLevelTemplateBank("Town");
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(bank));
            File.WriteAllLines(bank, new[] { "Template\tfogVolume\t" + fog, "Name\tMist", "LevelName\tTown" });
            Assert.True(m_Game.LoadLevel("Town"));

            MInvalidObject mist = Only<MInvalidObject>(MInvalidObjectManager.Instance);
            Assert.Equal(fog, mist.GUID);
            // The invalid-object panel lists the object by its Name line.
            Assert.Equal("Mist", Assert.Single(PanelList("InvalidObjectPanel").Items.Cast<ListViewItem>()).Text);

            // Saving the level with a new object keeps the invalid one in its file.
            EntityRegistry.Instance.CreateObjectAt(m_ProbeRoot, new Vector3(1, 0, 0), true, false);
            Assert.True(m_Save.PerformSaveTasks());
            m_Game.UnloadLevel();
            // Unloading removes the invalid object from the manager and from its panel.
            Assert.Empty(MInvalidObjectManager.Instance.Objects);
            Assert.Empty(PanelList("InvalidObjectPanel").Items);
            Assert.True(m_Game.LoadLevel("Town"));
            // The object comes back with the same GUID, so the save, made after placing a probe,
            // kept it in the level's file.
            Assert.Equal(fog, Only<MInvalidObject>(MInvalidObjectManager.Instance).GUID);
            Assert.Single(MLightProbeManager.Instance.Objects);
        }

        [Fact]
        public void ARootTemplateMadeFromAWallConstructionOfTheLevel_CarriesItsWalls()
        {
            m_Game.LoadModule(m_Module);
            Guid[] pieces = { Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid() };
            Guid corner = Guid.NewGuid();
            string bank = MGameObjectController.GetLevelTemplateBank("Town");
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(bank));
            // Two walls are written, one with two pieces and one with one, plus a single
            // intersection.
            File.WriteAllLines(bank, new[]
            {
                "Template\twallconstruction\t" + Guid.NewGuid(), "Name\tRampart", "LevelName\tTown",
                "Wall\t" + pieces[0] + "\t" + pieces[1], "Wall\t" + pieces[2], "Intersection\t" + corner,
            });
            Assert.True(m_Game.LoadLevel("Town"));

            // What the wall construction panel's Create Root Template does for the construction.
            using (CreateWallConstructionWizard wizard = new CreateWallConstructionWizard(Only<MWallConstruction>(MWallManager.Instance)))
            {
                wizard.Show();
                // The wizard's name box starts with the construction's name, and it is replaced
                // here.
                Assert.Equal("Rampart", wizard.Controls.OfType<TextBox>().Single().Text);
                wizard.Controls.OfType<TextBox>().Single().Text = "Gate";
                wizard.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick();
            }

            MWallConstruction root = FrameworkPlugin.TemplateManager.Objects.Values.OfType<MWallConstruction>().Single(t => t.Name == "Gate");
            // The template keeps both walls and the order of pieces in each.
            Assert.Equal(new[] { new[] { pieces[0], pieces[1] }, new[] { pieces[2] } }, root.GetWalls().Select(wall => wall.GetPieces().Select(piece => piece.GUID).ToArray()));
            Assert.Equal(corner, Assert.Single(root.GetIntersections()).GUID);
            // Kept in the project's files.
            Assert.True(m_Save.PerformSaveTasks());
            // After the save, the active mod's bank holds a piece GUID, so the walls were written
            // with the template.
            Assert.Contains(pieces[2].ToString(), File.ReadAllText(ITemplateManager.GetRootTemplateBank(FrameworkPlugin.MModManager.ActiveMod)));
        }

        [Fact]
        public void CreateNewFromSelected_MakesARootTemplateOfTheProject_ThatItsFilesKeep()
        {
            m_Game.LoadModule(m_Module);
            // The wizard copies the Probe template, so the copy takes its radius.
            using (CreateObjectWizard wizard = new CreateObjectWizard(m_ProbeRoot))
            {
                wizard.Show();
                wizard.Controls.OfType<TextBox>().Single().Text = "WideProbe";
                wizard.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick();
            }
            MLightProbe copy = FrameworkPlugin.TemplateManager.Objects.Values.OfType<MLightProbe>().Single(t => t.Name == "WideProbe");
            Assert.True(copy.IsRootTemplate());
            Assert.Equal(6.0f, copy.Radius);
            // The new template adds a fourth entry to the root template panel.
            Assert.Equal(4, PanelList("RootTemplatePanel").Items.Count);

            // No level is loaded: a template can't be placed.
            Assert.Null(EntityRegistry.Instance.CreateObjectAt(copy.GUID, new Vector3(0, 0, 0), true, false));

            // Kept when the project loads again, and written to its files on save.
            m_Game.LoadModule(m_Module);
            Assert.Contains(FrameworkPlugin.TemplateManager.Objects.Values, t => t.Name == "WideProbe" && t.GUID == copy.GUID);
            string bank = ITemplateManager.GetRootTemplateBank(FrameworkPlugin.MModManager.ActiveMod);
            // The bank does not get the new template until the save runs.
            Assert.DoesNotContain(copy.GUID.ToString(), File.ReadAllText(bank));
            Assert.True(m_Save.PerformSaveTasks());
            Assert.Contains(copy.GUID.ToString(), File.ReadAllText(bank));
            Assert.Contains("WideProbe", File.ReadAllText(bank));
        }
    }
}
