/*
 * These tests place objects from root templates written into a fresh project's template bank and
 * set their game values. They then check those values directly, or after a save, an engine reset
 * and a new run that reopens the level Town. The constructor points the data home at a temporary
 * folder, builds the editor's services and plugins through StartRun, writes the bank and opens
 * Town. Dispose undoes this and writes back each framework setting that the m_Old fields captured
 * when the instance was made. Helpers find the one object with a GUID after a reload, reach side
 * bar rows by label, type text into them and read a spline's points from its engine template.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AlnoTix;
using DortaLor;
using EoCPlugin;
using EoCPluginCSharp;
using Glasses;
using WeifenLuo.WinFormsUI.Docking;
using Xunit;
using MStringList = EoCPlugin.MStringList;
using Vector2 = BelraLor.Vector2;
using Vector3 = BelraLor.Vector3;

namespace Editor.Tests
{
    /// <summary>
    /// The game's values of placed objects and the shapes of triggers through a save of their
    /// level and the next run, as LevelEditingTests brings the editor up: GlassesStart's framework
    /// parts, the services of StartServices, the game, project, characters, items, triggers and
    /// level plugins, a project with root templates in its files opened as the start opens it, and
    /// its level Town loaded. The next run is what a new process starts from: the engine has no
    /// module and no template in memory, and reads them from the files.
    /// </summary>
    [Collection("AlnoTix framework")]
    public unsafe partial class PlacedObjectValuesTests : IDisposable
    {
        /// <summary>
        /// A fresh temporary folder for each test instance, named with a GUID so a folder from
        /// another instance is never reused. It becomes the data home and is deleted with all its
        /// contents at the end of Dispose.
        /// </summary>
        readonly string m_Root = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "values-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The "N" format gives the GUID as 32 hex digits with no hyphens, so the project name is
        /// made only of letters and digits. Dispose deletes this project's Mods and Public folders
        /// under the game data path and its Mods folder under the editor data path.
        /// </summary>
        readonly string m_Project = "Values" + Guid.NewGuid().ToString("N");
        /// <summary>
        /// These initializers run before the constructor body, so each m_Old field holds the
        /// framework's value from before StartRun replaces it. Dispose writes every one of them
        /// back.
        /// </summary>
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
        /// <summary>
        /// Null when the variable is unset, and setting it back to null in Dispose removes the
        /// variable again.
        /// </summary>
        readonly string m_OldDataHome = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
        /// <summary>
        /// The window hosts the main dock panel that each StartRun puts into it. It is disposed in
        /// Dispose after the game's window handle is cleared.
        /// </summary>
        readonly Form m_Window = new Form { ClientSize = new Size(900, 600) };
        /// <summary>
        /// Reuses the game plugin already on the framework when it is an EoCPluginClass, otherwise
        /// makes one. This one instance is added to the plugins on every run of the test instance
        /// and is the one unloaded in Dispose and between runs.
        /// </summary>
        readonly EoCPluginClass m_Game = (ToolFramework.Instance.Game as EoCPluginClass) ?? new EoCPluginClass();
        /// <summary>
        /// Fresh GUIDs for the five root templates. The constructor writes them into the bank, and
        /// Place and Root look objects up by them.
        /// </summary>
        readonly Guid m_SwordRoot = Guid.NewGuid(), m_HeroRoot = Guid.NewGuid(), m_RockRoot = Guid.NewGuid(), m_AreaRoot = Guid.NewGuid(), m_PathRoot = Guid.NewGuid();
        /// <summary>
        /// Replaced by every StartRun, so m_Plugins and m_Save always belong to the current run.
        /// </summary>
        PluginService m_Plugins;
        SaveService m_Save;

        public PlacedObjectValuesTests()
        {
            Directory.CreateDirectory(m_Root);
            // The data home points at the fresh folder for the whole test. Dispose restores the
            // value captured in m_OldDataHome.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", m_Root);
            m_Window.Show();
            // The save tasks that earlier runs left open are let go: a new process has none.
            foreach (EntityController controller in EntityController.AllControllers)
                controller.CleanSave();
            // The run is started first. The module is then created through FrameworkPlugin's mod
            // manager, and its bank path is looked up from the module's GUID.
            StartRun();
            // The project, with root templates in its files: an item, a character, scenery, a
            // trigger and a spline.
            string module = Guid.NewGuid().ToString();
            // The project name serves as the module's name, and the GUID string made above is its
            // identifier, used again on the next line to find the module.
            ls.Globals.ModuleManager_CreateModule(FrameworkPlugin.ModManager, m_Project, "Adventure", module);
            string bank = ITemplateManager.GetRootTemplateBank(FrameworkPlugin.MModManager.GetAvailableModWithGUID(module));
            // CreateDirectory does nothing when the folder exists, so the bank's folder is sure to
            // be there before the file is written.
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(bank));
            // Each template starts with a tab-separated line holding "Template", its kind and its
            // GUID, followed by its own lines. Only the sword gets a VisualID, a fresh GUID.
            File.WriteAllLines(bank, new[]
            {
                "Template\titem\t" + m_SwordRoot, "Name\tSword", "VisualID\t" + Guid.NewGuid(),
                "Template\tcharacter\t" + m_HeroRoot, "Name\tHero",
                "Template\tscenery\t" + m_RockRoot, "Name\tRock",
                "Template\ttrigger\t" + m_AreaRoot, "Name\tArea",
                "Template\tSpline\t" + m_PathRoot, "Name\tPath",
            });
            // The level's folder under Mods, the project and Levels is made before OpenTown loads
            // Town.
            Directory.CreateDirectory(System.IO.Path.Combine(ToolFramework.Instance.GameDataPath, "Mods", m_Project, "Levels", "Town"));
            OpenTown();
        }

        public void Dispose()
        {
            // The current run's pending save tasks are cancelled before the level is unloaded and
            // its folders are deleted.
            m_Save.CancelSaveTasks();
            // Selection is cleared before the level unloads, the same order
            // SaveAndOpenInTheNextRun uses.
            SelectionManager.Instance.DeselectAll(null, true);
            m_Game.UnloadLevel();
            // The templates read from the bank are dropped, so nothing from this project stays in
            // the template manager for the next test.
            FrameworkPlugin.TemplateManager.Clear();
            // The game is given a zero window handle before the window it was drawing into is
            // disposed.
            m_Game.SetWindowHandle(IntPtr.Zero);
            m_Window.Dispose();
            // Directory.Delete throws DirectoryNotFoundException when the folder is absent, so
            // these three folders must exist by the end of every test.
            Directory.Delete(System.IO.Path.Combine(ToolFramework.Instance.GameDataPath, "Mods", m_Project), true);
            Directory.Delete(System.IO.Path.Combine(ToolFramework.Instance.GameDataPath, "Public", m_Project), true);
            Directory.Delete(System.IO.Path.Combine(ToolFramework.Instance.EditorDataPath, "Mods", m_Project), true);
            // Removing the argument keeps a later OpenProject from naming this project.
            ToolFramework.Instance.Arguments.Remove("project");
            // Every captured setting goes back in turn, the service manager first.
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
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", m_OldDataHome);
            // The temporary folder is deleted last, once the data home no longer points at it.
            Directory.Delete(m_Root, true);
        }

        /// <summary>
        /// A run of the editor up to its plugins.
        /// </summary>
        void StartRun()
        {
            // Every call builds a new ServiceManager and installs it on the framework. Services
            // fetched through ToolFramework before a restart therefore belong to the old run.
            GlassesStart.SetFrameworkParts();
            ServiceManager services = new ServiceManager();
            ToolFramework.Instance.ServiceManagerInstance = services;
            m_Plugins = new PluginService();
            services.AddService(new CommandService());
            services.AddService(m_Plugins);
            services.AddService(new PanelService());
            // Clearing the window's controls means a second run replaces the old dock panel
            // instead of adding a second one beside it.
            m_Window.Controls.Clear();
            m_Window.Controls.Add(GlassesStart.CreateMainDockPanel());
            services.AddService(new InteractionModeService());
            services.AddService(new ToolBarService());
            MenuBarService menuBar = new MenuBarService();
            services.AddService(menuBar);
            menuBar.SetMenuStrip(new MenuStrip());
            // Kept so that tests can call PerformSaveTasks and Dispose can cancel this run's
            // tasks.
            m_Save = new SaveService();
            foreach (IService service in new IService[] { new OptionService(), new SideBarService(), new TickService(), new ErrorService(), m_Save, new RightClickService(), new FileEventService(), new ShortcutService() })
                services.AddService(service);
            // Ten plugins are registered, with m_Game being the same object in every run, but only
            // the plugins started below are started here.
            foreach (IPlugin plugin in new IPlugin[] { new FrameworkPlugin(), m_Game, new DortaLor.ProjectPlugin(new BrowserPluginHelper()), new CharactersPlugin(), new ItemsPlugin(), new TriggersPlugin(), new EoCPlugin.SplinePlugin(), new DecalPlugin(), new DecalPainterPlugin(), new LevelPlugin() })
                m_Plugins.AddPlugin(plugin);
            // Start returns false on failure, and the assert stops the setup there.
            Assert.True(services.GetService<CommandService>().Start());
            // Their starts make the controllers of characters and items (the triggers plugin's
            // Init makes the triggers'); the triggers plugin's start puts WPF tool modes up,
            // which Mono can't load.
            Assert.True(m_Plugins.GetPlugin<CharactersPlugin>().Start());
            Assert.True(m_Plugins.GetPlugin<ItemsPlugin>().Start());
            // The decal painter plugin's start puts its WPF tool button up; it is not started.
            Assert.True(m_Plugins.GetPlugin<DecalPlugin>().Start());
        }

        void OpenTown()
        {
            // The project is named through the framework's arguments before OpenProject is handed
            // the plugins. Dispose removes the argument again.
            ToolFramework.Instance.Arguments["project"] = m_Project;
            GlassesStart.OpenProject(m_Plugins);
            // LoadLevel returns false when Town can't be loaded, which fails the test at once.
            Assert.True(m_Plugins.GetPlugin<LevelPlugin>().LoadLevel("Town"));
        }

        /// <summary>
        /// Saves, ends the run (the engine keeps nothing of it: what a new process starts from),
        /// then starts the next run, which opens the project at Town.
        /// </summary>
        void SaveAndOpenInTheNextRun()
        {
            // The save must succeed before anything is torn down, or nothing reaches the files the
            // next run reads.
            Assert.True(m_Save.PerformSaveTasks());
            SelectionManager.Instance.DeselectAll(null, true);
            m_Game.UnloadLevel();
            ProjectRunsTests.DropEngineState();
            // New services and plugins are built and Town is opened again. Objects held from
            // before the restart belong to the old run, so tests look them up again by GUID.
            StartRun();
            OpenTown();
        }

        // The object placed from the root template at the position, as the creation mode places it.
        static T Place<T>(Guid root, Vector3 position) where T : Entity
        {
            // The cast throws InvalidCastException if the template's kind doesn't produce a T, for
            // example asking for an MItem from the character root.
            return (T)EntityRegistry.Instance.CreateObjectAt(root, position, true, false);
        }

        static T Only<T>(EntityController controller, Func<T, bool> which) where T : Entity
        {
            // Assert.Single fails when no object or more than one object matches, so a lookup
            // after a reload also checks that the object did not come back twice.
            return Assert.Single(controller.Objects.Values.OfType<T>().Where(which));
        }

        static T Root<T>(Guid id) where T : Entity
        {
            // The cast fails if the template under that GUID is of another kind. The indexer is
            // used, so an unknown GUID is not turned into null here.
            return (T)FrameworkPlugin.TemplateManager.Objects[id];
        }

        // A point on the selected spline where the camera is flown to: the spline panel's button
        // (the panel as SplinePlugin.RegisterPanel makes it) adds it.
        static void AddSplinePoint(SplinePanel panel, Vector3 point)
        {
            ((DortaLor.Camera)ToolFramework.Instance.MainCamera).GetCameraController()->LookAt(new ls.Vector3 { x = point.X, y = point.Y, z = point.Z }, new ls.Vector3 { x = point.X, y = point.Y, z = point.Z + 1 });
            // The camera is placed at the point, looking one unit further along z. The panel's
            // private click handler is then found by name and invoked with a null sender, as a
            // click on its button would call it.
            typeof(SplinePanel).GetMethod("btn_AddCurrent", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(panel, new object[] { null, EventArgs.Empty });
        }

        // The row of the property in the side bar's grid, shown with the objects selected (the
        // side bar's form as SideBarService.Start makes it; the service's other panel hosts WPF,
        // which Mono can't load).
        internal static GridItem SideBarRow(string property, params ISelectable[] selected)
        {
            // A new SideBarForm is put into the service's private field, so ShowPanel fills this
            // form's grid. Each call makes a new form.
            SideBarService sideBar = ToolFramework.Instance.ServiceManagerInstance.GetService<SideBarService>();
            SideBarForm form = new SideBarForm();
            typeof(SideBarService).GetField("m_SideBarForm", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(sideBar, form);
            SelectionManager.Instance.Select(selected, false);
            sideBar.ShowPanel();
            GridItem root = form.MainPropertyGrid.InternalGrid.SelectedGridItem;
            // The grid's selected item may be at any depth, so the walk climbs to the root before
            // the search.
            while (root.Parent != null)
                root = root.Parent;
            // Only rows one level below the root's categories are searched. Single throws if no
            // row or more than one row carries that label.
            return root.GridItems.Cast<GridItem>().SelectMany(category => category.GridItems.Cast<GridItem>()).Single(row => row.Label == property);
        }

        // The text typed into the row, as the grid takes it when the edit ends.
        internal static void Type(GridItem row, string text)
        {
            // SetValue is looked up by name on the row's runtime type with any visibility, and is
            // invoked with the text and null.
            row.GetType().GetMethod("SetValue", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(row, new object[] { text, null });
        }

        static Vector3[] SplinePoints(MSpline spline)
        {
            // The points come from the spline's engine template and not from the editor object.
            ls.SplineTemplate* template = spline.GetSplineTemplate();
            // Node positions are copied in node order, so an empty template gives an empty array
            // and two nodes give two points.
            return Enumerable.Range(0, (int)template->Nodes.Size).Select(i => new Vector3(template->Nodes.Items[i]->Position.x, template->Nodes.Items[i]->Position.y, template->Nodes.Items[i]->Position.z)).ToArray();
        }

        [Fact]
        public void TheGameValuesOfPlacedObjects_AndTheShapesOfTriggers_ComeBackInTheNextRun()
        {
            // The objects sit at x from 1 to 7, one each, so each one's GUID still identifies it
            // after the reload.
            MItem sword = Place<MItem>(m_SwordRoot, new Vector3(1, 0, 0));
            sword.FadeGroup = "Roof";
            sword.Opacity = 0.25f;
            sword.CanWalkThrough = true;
            sword.SoundAttenuation = 7;
            sword.IsPointerBlocker = true;
            // What the AI bound's Apply writes.
            sword.AIBoundRadius = 1.5f;
            // AIBoundMax and AIBoundRadius are checked below both as fields and through Bounds.
            sword.AIBoundMax = new Vector3(1, 2, 3);
            sword.Icon = "Sword_Icon";
            // Treasure, the scripts and the equipment are each given as a whole new value, not
            // added to the placed object's existing lists.
            sword.Treasure = new MStringList { "Chest", "Boss" };
            sword.Scripts = new MScriptList { MScript.Create(Guid.NewGuid().ToString()) };
            sword.EquipmentData = new MItemEquipmentData { Slots = { ["Weapon"] = "WPN_Sword" } };

            MCharacter hero = Place<MCharacter>(m_HeroRoot, new Vector3(2, 0, 0));
            hero.Fadeable = true;
            hero.WalkOn = true;
            hero.LoopSound = "Breath";
            hero.IsBlocker = true;
            // AIBoundType is read back as a byte, so the comparison below boxes 2 as a byte.
            hero.AIBoundType = 2;
            hero.Level = 7;
            hero.Treasure = new MStringList { "HeroLoot" };
            hero.Scripts = new MScriptList { MScript.Create(Guid.NewGuid().ToString()) };
            // The collection editor adds to the list itself.
            hero.Skills.Add(new SkillItem { SkillName = "Shout_Rage" });
            // One potion entry with an amount of 3, checked field by field after the reload.
            hero.Items = new ItemList { new Item { Name = "POTION_Healing", DisplayName = "Potion", ItemType = EItemType.StatsItem, Amount = 3 } };
            hero.VisualSetResourceID = Guid.NewGuid().ToString();
            // Only slot 1 of the visual sets and slot 0 of the colors get a value and are marked
            // assigned. Every other slot keeps the defaults of a new MVisualSetIndices.
            MVisualSetIndices picks = new MVisualSetIndices();
            picks.VisualSetIndexList[1] = 4;
            picks.VisualSetUnassignedList[1] = false;
            picks.ColorIndexList[0] = 2;
            picks.ColorUnassignedList[0] = false;
            hero.VisualSetIndices = picks;
            // Three names, whose order is checked after the reload.
            hero.PickingPhysicsResourcesIDs = new MStringList { "Lying", "Sitting", "Dead" };

            MScenery rock = Place<MScenery>(m_RockRoot, new Vector3(3, 0, 0));
            rock.SeeThrough = true;
            rock.FadeIn = true;
            rock.CanSeeThrough = true;
            rock.Wadable = true;
            rock.SoundInitEvent = "Rumble";
            // CanShootThrough is not set, and the check below expects it to read false.
            rock.AIBoundHeight = 4.0f;

            // Three triggers come from one root template with three different shapes. The polygon
            // is a right triangle with legs 4 and 3, raised to a height of 2.
            MEoCTrigger sphere = Place<MEoCTrigger>(m_AreaRoot, new Vector3(4, 0, 0));
            sphere.PhysicsType = ETriggerPhysicsType.Sphere;
            sphere.Radius = 2.5f;
            MEoCTrigger box = Place<MEoCTrigger>(m_AreaRoot, new Vector3(5, 0, 0));
            box.PhysicsType = ETriggerPhysicsType.Box;
            box.Extents = new Vector3(1, 2, 3);
            MEoCTrigger polygon = Place<MEoCTrigger>(m_AreaRoot, new Vector3(6, 0, 0));
            polygon.PhysicsType = ETriggerPhysicsType.Polygon;
            polygon.Points = new List<Vector2> { new Vector2(0, 0), new Vector2(4, 0), new Vector2(0, 3) };
            polygon.TriggerHeight = 2.0f;
            // The trigger's type and the settings of that type.
            sphere.TriggerType = ETriggerType.Atmosphere;
            sphere.Atmosphere = "Dusk";
            polygon.TriggerType = ETriggerType.Region;
            polygon.Region = "Cave";
            polygon.Occlusion = 0.5f;
            polygon.AuxBus2 = 3;
            polygon.ShroudGen = true;
            // A spline drawn with the spline panel.
            MSpline path = Place<MSpline>(m_PathRoot, new Vector3(7, 0, 0));
            // The spline is selected first because the panel's button adds points to the selected
            // spline.
            MSplineTool.Instance.SetSelectedSpline(path);
            // The panel is disposed as soon as the two points are added. The spline's other values
            // are set afterward, on the spline itself.
            using (SplinePanel panel = new SplinePanel(MSplineTool.Instance, null))
            {
                AddSplinePoint(panel, new Vector3(7, 0, 0));
                AddSplinePoint(panel, new Vector3(9, 1, 2));
            }
            path.Looping = true;
            path.Speed = 3.0f;
            path.FOV = 60.0f;
            path.Target = "Hero";
            // The GUIDs are kept because the objects must be found again in the new run.
            Guid[] ids = { sword.GUID, hero.GUID, rock.GUID, sphere.GUID, box.GUID, polygon.GUID, path.GUID };

            SaveAndOpenInTheNextRun();

            sword = Only<MItem>(MItemManager.Instance, o => o.GUID == ids[0]);
            // Assert.Equal on object arrays compares boxed values, and a boxed int 7 doesn't equal
            // a boxed short 7. The cast to short matches the property's type.
            Assert.Equal(new object[] { "Roof", 0.25f, true, (short)7, true, 1.5f, new Vector3(1, 2, 3) },
                new object[] { sword.FadeGroup, sword.Opacity, sword.CanWalkThrough, sword.SoundAttenuation, sword.IsPointerBlocker, sword.AIBoundRadius, sword.AIBoundMax });
            // Bounds.Radius gives the same 1.5 that was set through AIBoundRadius.
            Assert.Equal(1.5f, sword.Bounds.Radius);
            Assert.Equal("Sword_Icon", sword.Icon);
            Assert.Equal(new[] { "Chest", "Boss" }, sword.Treasure);
            Assert.Equal(new[] { new KeyValuePair<string, string>("Weapon", "WPN_Sword") }, sword.EquipmentData.Slots);

            hero = Only<MCharacter>(MCharacterManager.Instance, o => o.GUID == ids[1]);
            Assert.Equal(new object[] { true, true, "Breath", true, (byte)2, 7 }, new object[] { hero.Fadeable, hero.WalkOn, hero.LoopSound, hero.IsBlocker, hero.AIBoundType, hero.Level });
            Assert.Equal(new[] { "HeroLoot" }, hero.Treasure);
            Assert.Equal(new[] { "Shout_Rage" }, hero.Skills.Select(s => s.SkillName));
            Item potion = Assert.Single(hero.Items);
            Assert.Equal(new object[] { "POTION_Healing", "Potion", EItemType.StatsItem, 3 }, new object[] { potion.Name, potion.DisplayName, potion.ItemType, potion.Amount });
            Assert.Equal(new[] { "Lying", "Sitting", "Dead" }, hero.PickingPhysicsResourcesIDs);
            // The lists are concatenated, so every slot's index and every assigned flag must
            // match, including the slots that were never set.
            Assert.Equal(picks.VisualSetIndexList.Concat(picks.ColorIndexList), hero.VisualSetIndices.VisualSetIndexList.Concat(hero.VisualSetIndices.ColorIndexList));
            Assert.Equal(picks.VisualSetUnassignedList.Concat(picks.ColorUnassignedList), hero.VisualSetIndices.VisualSetUnassignedList.Concat(hero.VisualSetIndices.ColorUnassignedList));

            // Scenery is found through MItemManager, the same manager as the sword.
            rock = Only<MScenery>(MItemManager.Instance, o => o.GUID == ids[2]);
            Assert.Equal(new object[] { true, true, true, true, "Rumble", 4.0f, false }, new object[] { rock.SeeThrough, rock.FadeIn, rock.CanSeeThrough, rock.Wadable, rock.SoundInitEvent, rock.AIBoundHeight, rock.CanShootThrough });

            sphere = Only<MEoCTrigger>(MTriggerManager.Instance, o => o.GUID == ids[3]);
            Assert.Equal(ETriggerPhysicsType.Sphere, sphere.PhysicsType);
            Assert.Equal(2.5f, sphere.Radius);
            // Its game objects are made with that shape.
            Assert.Equal(2.5f, ((GameObjects.SphereTriggerPhysics*)((GameObjects.Trigger*)sphere.GetClientGameObject())->AreaTRG)->Radius);
            box = Only<MEoCTrigger>(MTriggerManager.Instance, o => o.GUID == ids[4]);
            Assert.Equal(ETriggerPhysicsType.Box, box.PhysicsType);
            Assert.Equal(new Vector3(1, 2, 3), box.Extents);
            polygon = Only<MEoCTrigger>(MTriggerManager.Instance, o => o.GUID == ids[5]);
            Assert.Equal(ETriggerPhysicsType.Polygon, polygon.PhysicsType);
            Assert.Equal(new[] { new Vector2(0, 0), new Vector2(4, 0), new Vector2(0, 3) }, polygon.Points);
            Assert.Equal(2.0f, polygon.TriggerHeight);
            Assert.Equal(new object[] { ETriggerType.Atmosphere, "Dusk", ETriggerType.Region, "Cave", 0.5f, 3, true },
                new object[] { sphere.TriggerType, sphere.Atmosphere, polygon.TriggerType, polygon.Region, polygon.Occlusion, polygon.AuxBus2, polygon.ShroudGen });

            path = Only<MSpline>(MSplineTool.Instance, o => o.GUID == ids[6]);
            // The two points are the camera positions the panel added, in the order they were
            // added.
            Assert.Equal(new[] { new Vector3(7, 0, 0), new Vector3(9, 1, 2) }, SplinePoints(path));
            Assert.Equal(new object[] { true, 3.0f, 60.0f, "Hero" }, new object[] { path.Looping, path.Speed, path.FOV, path.Target });
        }

        [Fact]
        public void EditsToTheObjectsOfAReopenedLevel_AndToARootTemplate_ComeBackInTheNextRun()
        {
            // The objects are placed, saved and reopened first, so every edit below applies to
            // objects read from the files.
            Guid[] ids = { Place<MItem>(m_SwordRoot, new Vector3(1, 0, 0)).GUID, Place<MCharacter>(m_HeroRoot, new Vector3(2, 0, 0)).GUID, Place<MScenery>(m_RockRoot, new Vector3(3, 0, 0)).GUID };
            SaveAndOpenInTheNextRun();

            // The translate mode moves the selection; the property grid sets the properties.
            MScenery rock = Only<MScenery>(MItemManager.Instance, o => o.GUID == ids[2]);
            SelectionManager.Instance.Select(rock, false);
            // Setting the position through the current selection moves the rock, as the translate
            // mode does.
            SelectionManager.Instance.CurrentSelection.Position = new Vector3(8, 0, 1);
            // This edits the root template itself, not a placed character.
            Root<MCharacter>(m_HeroRoot).LoopSound = "Hum";
            Only<MItem>(MItemManager.Instance, o => o.GUID == ids[0]).Icon = "Axe_Icon";
            Only<MCharacter>(MCharacterManager.Instance, o => o.GUID == ids[1]).Level = 9;
            rock.SoundInitEvent = "Quake";
            // This save writes every edit above, the Quake sound event included.
            Assert.True(m_Save.PerformSaveTasks());
            // Undone after that save, the last edit is saved again.
            ToolFramework.Instance.ServiceManagerInstance.GetService<CommandService>().Undo();

            SaveAndOpenInTheNextRun();

            Assert.Equal("Axe_Icon", Only<MItem>(MItemManager.Instance, o => o.GUID == ids[0]).Icon);
            Assert.Equal(9, Only<MCharacter>(MCharacterManager.Instance, o => o.GUID == ids[1]).Level);
            rock = Only<MScenery>(MItemManager.Instance, o => o.GUID == ids[2]);
            Assert.Equal(new Vector3(8, 0, 1), rock.Position);
            // Undo reverted Quake after the first save, so the value saved again is the one the
            // rock had before that edit.
            Assert.Equal("", rock.SoundInitEvent);
            // The root template's edit survives the restart, since its bank is written with the
            // save.
            Assert.Equal("Hum", Root<MCharacter>(m_HeroRoot).LoopSound);
        }

        [Fact]
        public void AnObjectPlacedFromARootTemplate_CarriesItsGameValues()
        {
            MCharacter heroRoot = Root<MCharacter>(m_HeroRoot);
            // These values are set on the root template before anything is placed from it.
            heroRoot.Level = 12;
            heroRoot.CanShootThrough = true;
            // Added to the root template's list itself, as the collection editor does.
            heroRoot.Treasure.Add("Gold");

            // The placed character starts with the template's level, flag and treasure.
            MCharacter hero = Place<MCharacter>(m_HeroRoot, new Vector3(0, 0, 0));
            Assert.Equal(12, hero.Level);
            Assert.True(hero.CanShootThrough);
            Assert.Equal(new[] { "Gold" }, hero.Treasure);

            // The placed object's values are its own.
            hero.Treasure = new MStringList { "Silver" };
            hero.Level = 3;
            Assert.Equal(new[] { "Gold" }, heroRoot.Treasure);
            Assert.Equal(12, heroRoot.Level);

            // The trigger root works the same way for its kind and that kind's sound resource.
            MEoCTrigger areaRoot = Root<MEoCTrigger>(m_AreaRoot);
            areaRoot.TriggerType = ETriggerType.PointSoundDummy;
            areaRoot.SoundResource = "Birds";
            MEoCTrigger area = Place<MEoCTrigger>(m_AreaRoot, new Vector3(1, 0, 0));
            Assert.Equal(new object[] { ETriggerType.PointSoundDummy, "Birds" }, new object[] { area.TriggerType, area.SoundResource });
        }

        [Fact]
        public void ATriggersGrid_ShowsTheSettingsOfItsKind_AndNoOtherKinds()
        {
            // These are the names of the kind-specific and shape-specific settings. Rows not in
            // this list are ignored by the check.
            string[] settings = { "Damage", "Player", "Atmosphere", "FadeTime", "Region", "PointSound", "SoundResource", "AttenuationScale", "MusicResource", "AmbientResource", "EnterEvent", "LeaveEvent", "Occlusion", "AuxBus1", "AuxBus2", "AuxBus3", "ShroudGen", "CameraLock", "FOV", "Team", "Radius", "Extents", "TriggerHeight" };
            MEoCTrigger area = Place<MEoCTrigger>(m_AreaRoot, new Vector3(1, 0, 0));
            area.TriggerType = ETriggerType.Atmosphere;
            area.PhysicsType = ETriggerPhysicsType.Sphere;
            // The side bar's grid with the trigger selected, then again once its shape is set to
            // Box and its kind to Kill and Event2 in the grid's rows (as the grid writes a pick).
            using (VisualHint.SmartPropertyGrid.PropertyGrid grid = new VisualHint.SmartPropertyGrid.PropertyGrid { SelectedObject = area })
            {
                // The setting is written through the property descriptor of the grid's selected
                // object, with a null component.
                Action<string, object> pick = (row, value) => TypeDescriptor.GetProperties(grid.InternalGrid.SelectedObject)[row].SetValue(null, value);
                Func<IEnumerable<string>> shown = () =>
                {
                    List<string> rows = new List<string>();
                    // The rows are enumerated from FirstProperty to RightBound, in the order the
                    // grid shows them.
                    for (VisualHint.SmartPropertyGrid.PropertyEnumerator row = grid.FirstProperty; row != grid.RightBound; row.MoveNext())
                        rows.Add(row.Property.Name);
                    // Intersect keeps the order of the first sequence and drops repeats, so the
                    // expected arrays are in grid order.
                    return rows.Intersect(settings);
                };
                // A sphere of kind Atmosphere shows Radius followed by its two atmosphere
                // settings.
                Assert.Equal(new[] { "Radius", "Atmosphere", "FadeTime" }, shown());
                pick("PhysicsType", ETriggerPhysicsType.Box);
                // Box swaps Radius for Extents, and the kind's rows stay.
                Assert.Equal(new[] { "Extents", "Atmosphere", "FadeTime" }, shown());
                pick("TriggerType", ETriggerType.Kill);
                // Kill shows only Player besides the shape.
                Assert.Equal(new[] { "Extents", "Player" }, shown());
                // Each kind shows the settings that copying a trigger of that kind takes over.
                pick("TriggerType", ETriggerType.Event2);
                Assert.Equal(new[] { "Extents", "EnterEvent", "LeaveEvent" }, shown());
            }
        }

        [Fact]
        public void ACopiedTriggersNewRadius_ChangesTheCopyOnly()
        {
            MEoCTrigger area = Place<MEoCTrigger>(m_AreaRoot, new Vector3(3, 0, 3));
            area.PhysicsType = ETriggerPhysicsType.Sphere;
            area.Radius = 2.0f;
            area.TriggerType = ETriggerType.Spectator;
            area.FOV = 45.0f;

            // What a paste or a drag with Shift does for each selected object.
            MEoCTrigger copy = (MEoCTrigger)area.Clone(true);
            Assert.Equal(new object[] { 2.0f, ETriggerType.Spectator, 45.0f }, new object[] { copy.Radius, copy.TriggerType, copy.FOV });
            copy.Radius = 5.0f;

            Assert.Equal(2.0f, area.Radius);
            // Each trigger's engine sphere holds its own radius: 2 on the original and 5 on the
            // copy.
            Assert.Equal(2.0f, ((GameObjects.SphereTriggerPhysics*)((GameObjects.Trigger*)area.GetClientGameObject())->AreaTRG)->Radius);
            Assert.Equal(5.0f, ((GameObjects.SphereTriggerPhysics*)((GameObjects.Trigger*)copy.GetClientGameObject())->AreaTRG)->Radius);
        }

        [Fact]
        public void ACopiedSplinesNewPoint_ChangesTheCopyOnly()
        {
            MSpline path = Place<MSpline>(m_PathRoot, new Vector3(0, 0, 0));
            // Element 12 of the matrix becomes the point's x, so 1 gives the point (1, 0, 0) and 2
            // later gives (2, 0, 0).
            Matrix4x4f transform = new Matrix4x4f();
            transform.m[12] = 1;
            path.AddSplinePoint(&transform);

            // What a paste or a drag with Shift does for each selected object.
            MSpline copy = (MSpline)path.Clone(true);
            // The same matrix is reused, moved to x = 2, and the point is added to the copy only.
            transform.m[12] = 2;
            copy.AddSplinePoint(&transform);

            Assert.Equal(new[] { new Vector3(1, 0, 0) }, SplinePoints(path));
            Assert.Equal(new[] { new Vector3(1, 0, 0), new Vector3(2, 0, 0) }, SplinePoints(copy));
        }

        [Fact]
        public void AnItemsEquipmentRow_OpensItsDialog_AndTheEquipmentSetThereIsSaved()
        {
            Guid id = Place<MItem>(m_SwordRoot, new Vector3(1, 0, 0)).GUID;
            SaveAndOpenInTheNextRun();

            // The row's "..." button opens the dialog, where a slot is filled and OK pressed.
            MItem sword = Only<MItem>(MItemManager.Instance, o => o.GUID == id);
            // The sword comes from the reopened level, so the dialog edits an object read from the
            // files.
            GridItem row = SideBarRow("EquipmentData", sword);
            UITypeEditor editor = (UITypeEditor)row.PropertyDescriptor.GetEditor(typeof(UITypeEditor));
            // A single selected item offers a modal editor, which is the row's "..." button.
            Assert.Equal(UITypeEditorEditStyle.Modal, editor.GetEditStyle((ITypeDescriptorContext)row));
            // The dialog is found afterward in Application.OpenForms and is disposed when the
            // using block ends.
            editor.EditValue((ITypeDescriptorContext)row, (IServiceProvider)row, row.Value);
            using (MItemEquipmentEditorDialog dialog = Application.OpenForms.OfType<MItemEquipmentEditorDialog>().Single())
            {
                dialog.Controls.OfType<DataGridView>().Single().Rows.Add("Weapon", "WPN_Sword");
                dialog.Controls.OfType<Button>().Single(button => button.Text == "OK").PerformClick();
            }
            // One step: Undo gives the old equipment back, Redo the new.
            CommandService commands = ToolFramework.Instance.ServiceManagerInstance.GetService<CommandService>();
            // One Undo empties the slots, showing that the dialog's OK made one step. Redo
            // restores the slot before the save.
            commands.Undo();
            Assert.Empty(sword.EquipmentData.Slots);
            commands.Redo();

            SaveAndOpenInTheNextRun();

            sword = Only<MItem>(MItemManager.Instance, o => o.GUID == id);
            Assert.Equal(new[] { new KeyValuePair<string, string>("Weapon", "WPN_Sword") }, sword.EquipmentData.Slots);
            // With two items selected the row offers no dialog (it edits one item).
            row = SideBarRow("EquipmentData", sword, Place<MItem>(m_SwordRoot, new Vector3(2, 0, 0)));
            Assert.Equal(UITypeEditorEditStyle.None, ((UITypeEditor)row.PropertyDescriptor.GetEditor(typeof(UITypeEditor))).GetEditStyle((ITypeDescriptorContext)row));
        }

        [Fact]
        public void TheScriptsDialogOfSeveralObjects_CancelledLeavesTheirLists_AndOKGivesEachItsOwnList()
        {
            MItem sword = Place<MItem>(m_SwordRoot, new Vector3(1, 0, 0)), axe = Place<MItem>(m_SwordRoot, new Vector3(2, 0, 0));
            MScriptList swordScripts = new MScriptList { MScript.Create(Guid.NewGuid().ToString()) };
            MScriptList axeScripts = new MScriptList { MScript.Create(Guid.NewGuid().ToString()), MScript.Create(Guid.NewGuid().ToString()) };
            sword.Scripts = swordScripts;
            axe.Scripts = axeScripts;

            // The row's "..." button with both selected: their lists differ, so the dialog opens
            // with none; Cancel, then OK.
            GridItem row = SideBarRow("Scripts", sword, axe);
            UITypeEditor editor = (UITypeEditor)row.PropertyDescriptor.GetEditor(typeof(UITypeEditor));
            object given = row.Value, edited = null;
            ProjectPluginTests.Answering(dialog => dialog.Controls.OfType<Button>().Single(button => button.Name == "btnCancel").PerformClick(),
                () => edited = editor.EditValue((ITypeDescriptorContext)row, (IServiceProvider)row, given));
            // Cancel returns the given value unchanged, and each sword keeps the same list object
            // it had.
            Assert.Same(given, edited);
            Assert.Same(swordScripts, sword.Scripts);
            Assert.Same(axeScripts, axe.Scripts);

            // OK gives each sword an empty list, and the two are separate list objects.
            ProjectPluginTests.Answering(dialog => dialog.Controls.OfType<Button>().Single(button => button.Name == "btnOK").PerformClick(),
                () => editor.EditValue((ITypeDescriptorContext)row, (IServiceProvider)row, given));
            Assert.Empty(sword.Scripts);
            Assert.Empty(axe.Scripts);
            Assert.NotSame(sword.Scripts, axe.Scripts);
        }

        [Fact]
        public void ResetChosenOnACategoryRowOfTheSideBar_ChangesNothing()
        {
            MItem sword = Place<MItem>(m_SwordRoot, new Vector3(1, 0, 0));
            sword.Opacity = 0.25f;
            // The category row above Opacity is selected, not Opacity itself.
            SideBarRow("Opacity", sword).Parent.Select();
            // The form is read back from the private field, the one SideBarRow just put in.
            SideBarForm form = (SideBarForm)typeof(SideBarService).GetField("m_SideBarForm", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ToolFramework.Instance.ServiceManagerInstance.GetService<SideBarService>());
            // The reset item is found by name in the grid's context menu and clicked.
            form.MainPropertyGrid.ContextMenuStrip.Items["resetValueToolStripMenuItem"].PerformClick();
            Assert.Equal(0.25f, sword.Opacity);
        }

        [Fact]
        public void AIBoundsTypedIntoTheRow_AreApplied_ABadTextChangesNothing_AndTheyAreSaved()
        {
            Guid id = Place<MScenery>(m_RockRoot, new Vector3(3, 0, 0)).GUID, other = Place<MScenery>(m_RockRoot, new Vector3(4, 0, 0)).GUID;
            SaveAndOpenInTheNextRun();

            MScenery rock = Only<MScenery>(MItemManager.Instance, o => o.GUID == id), pebble = Only<MScenery>(MItemManager.Instance, o => o.GUID == other);
            // What the grid does with the text typed into the row: with both selected, then with the rock alone.
            Action<GridItem, string> type = (row, typed) => row.PropertyDescriptor.SetValue(null, row.PropertyDescriptor.Converter.ConvertFromString((ITypeDescriptorContext)row, typed));
            // The five fields are separated by semicolons. As the asserts below show, the first is
            // the type, the third is the max, the fourth is the radius and the fifth is the
            // height, so this gives type 1, max (1, 1, 1), radius 0.5 and height 2.
            type(SideBarRow("Bounds", rock, pebble), "1; 0, 0, 0; 1, 1, 1; 0.5; 2");
            GridItem rockRow = SideBarRow("Bounds", rock);
            Assert.False(rockRow.PropertyDescriptor.IsReadOnly);
            // The first text sets max (1, 2, 3), radius 1.5 and height 4. The second, with only
            // two fields, changes nothing.
            foreach (string typed in new[] { "1; 0, 0, 0; 1, 2, 3; 1.5; 4", "1; 2, 3" })
                type(rockRow, typed);
            Assert.Equal(new object[] { (byte)1, new Vector3(1, 2, 3), 1.5f, 4.0f }, new object[] { rock.AIBoundType, rock.AIBoundMax, rock.AIBoundRadius, rock.AIBoundHeight });
            // The pebble's bounds stay its own.
            Assert.Equal("1; 0, 0, 0; 1, 1, 1; 0.5; 2", pebble.Bounds.ToString());

            SaveAndOpenInTheNextRun();

            rock = Only<MScenery>(MItemManager.Instance, o => o.GUID == id);
            Assert.Equal(new object[] { (byte)1, new Vector3(1, 2, 3), 1.5f, 4.0f }, new object[] { rock.AIBoundType, rock.AIBoundMax, rock.AIBoundRadius, rock.AIBoundHeight });
            // The bounds read back in the new run print exactly as they were typed.
            Assert.Equal("1; 0, 0, 0; 1, 2, 3; 1.5; 4", rock.Bounds.ToString());
        }

        [Fact]
        public void TreasureTypedIntoTheRowsOfAnItemAndACharacter_IsOneUndoStepEach_ShowsAsTyped_AndIsSaved()
        {
            MItem sword = Place<MItem>(m_SwordRoot, new Vector3(1, 0, 0));
            MCharacter hero = Place<MCharacter>(m_HeroRoot, new Vector3(2, 0, 0));
            // Both items get the same text, each in its own side bar row and its own step.
            Type(SideBarRow("Treasure", sword), "GuardLoot;Gold");
            GridItem row = SideBarRow("Treasure", hero);
            Type(row, "GuardLoot;Gold");
            // Converted back, the list shows each name followed by a semicolon, "GuardLoot;Gold;".
            Assert.Equal("GuardLoot;Gold;", row.PropertyDescriptor.Converter.ConvertToString((ITypeDescriptorContext)row, row.Value));
            CommandService commands = ToolFramework.Instance.ServiceManagerInstance.GetService<CommandService>();
            // The first Undo clears only the hero and the second only the sword, so each typing is
            // one step. The two Redos put both back before the save.
            commands.Undo();
            Assert.Empty(hero.Treasure);
            Assert.Equal(new[] { "GuardLoot", "Gold" }, sword.Treasure);
            commands.Undo();
            Assert.Empty(sword.Treasure);
            commands.Redo();
            commands.Redo();
            Guid[] ids = { sword.GUID, hero.GUID };

            SaveAndOpenInTheNextRun();

            Assert.Equal(new[] { "GuardLoot", "Gold" }, Only<MItem>(MItemManager.Instance, o => o.GUID == ids[0]).Treasure);
            Assert.Equal(new[] { "GuardLoot", "Gold" }, Only<MCharacter>(MCharacterManager.Instance, o => o.GUID == ids[1]).Treasure);
        }

        [Fact]
        public void TreasureClearedInTheRow_LeavesTheListEmpty()
        {
            MItem sword = Place<MItem>(m_SwordRoot, new Vector3(1, 0, 0));
            Type(SideBarRow("Treasure", sword), "GuardLoot;Gold");
            // Typing an empty string into the row leaves an empty list.
            Type(SideBarRow("Treasure", sword), "");
            Assert.Empty(sword.Treasure);
        }

        [Fact]
        public void AFileNameTypedIntoAPlacedObjectsRow_IsOneUndoStep_AndTheSaveMovesTheObjectThere()
        {
            MEoCTrigger area = Place<MEoCTrigger>(m_AreaRoot, new Vector3(1, 0, 0));
            area.PhysicsType = ETriggerPhysicsType.Sphere;
            Guid id = area.GUID, swordId = Place<MItem>(m_SwordRoot, new Vector3(2, 0, 0)).GUID;
            SaveAndOpenInTheNextRun();

            area = Only<MEoCTrigger>(MTriggerManager.Instance, o => o.GUID == id);
            // The trigger's file is the level's own bank. moss is a bank named moss_steps.lsb in
            // that same folder.
            BelraLor.Path level = area.FileName, moss = System.IO.Path.Combine(level.GetDirectoryName(), "moss_steps.lsb");
            // A name without a full path is a bank in the level's folder; an empty one changes nothing.
            Type(SideBarRow("FileName", area), "");
            Assert.Equal(level, (BelraLor.Path)area.FileName);
            // The folder part of the text is dropped and the extension is added: props/moss_steps
            // becomes moss_steps.lsb in the level's folder.
            Type(SideBarRow("FileName", area), "props/moss_steps");
            CommandService commands = ToolFramework.Instance.ServiceManagerInstance.GetService<CommandService>();
            commands.Undo();
            Assert.Equal(level, (BelraLor.Path)area.FileName);
            commands.Redo();
            // After Redo, both the level's bank and the new bank are marked modified, the level's
            // first.
            Assert.Equal(new[] { level, moss }, MTriggerManager.Instance.ModifiedFiles);
            // A copy keeps its source's file; the level's own bank is named with its extension.
            Guid copy = ((Entity)area.Clone(true)).GUID;
            MItem sword = Only<MItem>(MItemManager.Instance, o => o.GUID == swordId);
            // The sword moves to the moss bank, is copied there, and is then moved back by naming
            // the level's bank with its extension.
            Type(SideBarRow("FileName", sword), "moss_steps");
            Guid swordCopy = ((Entity)sword.Clone(true)).GUID;
            Type(SideBarRow("FileName", sword), System.IO.Path.GetFileName(level));

            SaveAndOpenInTheNextRun();

            // In the new run the trigger, its copy and the sword's copy are in the moss bank, and
            // the sword is back in the level's bank.
            Assert.Equal(moss, (BelraLor.Path)Only<MEoCTrigger>(MTriggerManager.Instance, o => o.GUID == id).FileName);
            Assert.Equal(moss, (BelraLor.Path)Only<MEoCTrigger>(MTriggerManager.Instance, o => o.GUID == copy).FileName);
            Assert.Equal(moss, (BelraLor.Path)Only<MItem>(MItemManager.Instance, o => o.GUID == swordCopy).FileName);
            Assert.Equal(level, (BelraLor.Path)Only<MItem>(MItemManager.Instance, o => o.GUID == swordId).FileName);
            // The level's file no longer holds the trigger's GUID text, since the save moved the
            // trigger out of it.
            Assert.DoesNotContain(id.ToString(), File.ReadAllText(level));
        }

        [Fact]
        public void TextTypedIntoAPlainStringRow_IsKeptAsTyped()
        {
            MItem sword = Place<MItem>(m_SwordRoot, new Vector3(1, 0, 0));
            // The typed text is stored exactly, with no path or extension added.
            Type(SideBarRow("Icon", sword), "Nowhere");
            Assert.Equal("Nowhere", sword.Icon);
        }
    }
}
