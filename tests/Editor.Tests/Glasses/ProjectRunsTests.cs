using System;
using System.Collections;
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
using LSFrameworkPluginCSharp;
using QuaroDex.EngineLayer.EffectEditor;
using QuaroDex.EngineLayer.EffectEditor.Documents;
using VerticalCategoryList = UiLibrary.Controls.VerticalCategoryList;
using WeifenLuo.WinFormsUI.Docking;
using Xunit;
using Vector3 = BelraLor.Vector3;

namespace Editor.Tests
{
    /// <summary>
    /// Projects over two runs of the editor, each brought up as GlassesApp.Start brings it up
    /// (GlassesStart's framework parts with the game data beside the program, the services of
    /// StartServices, the plugins these jobs go through in InitPlugins' order, then the project
    /// picker). The first run makes projects through the project browser or File > New
    /// module...; the second run is what a new process starts from: the engine has no module in
    /// memory and none loaded.
    /// </summary>
    [Collection("AlnoTix framework")]
    public partial class ProjectRunsTests : IDisposable
    {
        readonly string m_Root = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "runs-" + Guid.NewGuid().ToString("N"));
        readonly string m_Keep = "Keep" + Guid.NewGuid().ToString("N");
        readonly string m_Empty = "Empty" + Guid.NewGuid().ToString("N");
        readonly string m_Handed = "Handed" + Guid.NewGuid().ToString("N");
        readonly Guid m_ProbeRoot = Guid.NewGuid();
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
        readonly EoCPluginClass m_Game = (ToolFramework.Instance.Game as EoCPluginClass) ?? new EoCPluginClass();
        readonly Form m_Window = new Form { ClientSize = new Size(900, 600) };
        readonly List<string> m_Loaded = new List<string>();
        PluginService m_Plugins;
        SaveService m_Save;

        public ProjectRunsTests()
        {
            Directory.CreateDirectory(m_Root);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", m_Root);
            NewProcess();
            m_Game.LevelLoaded += OnLevelLoaded;
            m_Window.Show();
        }

        public void Dispose()
        {
            m_Game.LevelLoaded -= OnLevelLoaded;
            m_Game.UnloadLevel();
            m_Window.Dispose();
            foreach (string project in new[] { m_Keep, m_Empty, m_Handed })
            {
                foreach (string folder in new[] { "Mods", "Public", System.IO.Path.Combine("Editor", "Mods") })
                {
                    string path = System.IO.Path.Combine(ToolFramework.Instance.GameDataPath, folder, project);
                    if (Directory.Exists(path))
                        Directory.Delete(path, true);
                }
            }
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
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", m_OldDataHome);
            Directory.Delete(m_Root, true);
        }

        void OnLevelLoaded(object sender, EventArgs e)
        {
            m_Loaded.Add(m_Game.CurrentLevel);
        }

        DortaLor.ProjectPlugin Projects
        {
            get { return m_Plugins.GetPlugin<DortaLor.ProjectPlugin>(); }
        }

        /// <summary>
        /// A run of the editor up to its plugins.
        /// </summary>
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
            services.AddService(new InteractionModeService());
            services.AddService(new ToolBarService());
            MenuBarService menuBar = new MenuBarService();
            services.AddService(menuBar);
            menuBar.SetMenuStrip(new MenuStrip());
            m_Save = new SaveService();
            foreach (IService service in new IService[] { new OptionService(), new SideBarService(), new TickService(), new ErrorService(), m_Save, new RightClickService(), new FileEventService(), new ShortcutService() })
                services.AddService(service);
            // A new process holds no resource.
            ResourceManager.Instance.Unload();
            Assert.True(services.GetService<CommandService>().Start());
            foreach (IPlugin plugin in new IPlugin[] { new FrameworkPlugin(), m_Game, new DortaLor.ProjectPlugin(new BrowserPluginHelper()), new ModulePlugin(), new LightProbePlugin(), new LevelPlugin(), new PrefabPlugin(), new EoCPlugin.ProjectPlugin(), new LevelTemplatePlugin() })
                m_Plugins.AddPlugin(plugin);
            // The game's keyword editor, which it joins to the plugins.
            Assert.True(m_Plugins.GetPlugin<KeywordPlugin.KeywordPluginClass>().Start());
        }

        /// <summary>
        /// Ends the run: what a new process starts from (the engine keeps no module and no
        /// template of it, and no save task is open).
        /// </summary>
        void NewProcess()
        {
            m_Game.UnloadLevel();
            foreach (EntityController controller in EntityController.AllControllers)
                controller.CleanSave();
            DropEngineState();
            m_Loaded.Clear();
        }

        /// <summary>
        /// Lets go of what the engine keeps in memory (modules, templates and their values,
        /// resources, the banks read, the root templates, the loaded module, the layers), as a new
        /// process has none of it: what comes back is read from the files.
        /// </summary>
        internal static void DropEngineState()
        {
            FrameworkPlugin.TemplateManager.Clear();
            foreach (string field in new[] { "s_Modules", "s_TemplateRecords", "s_TemplatesById", "s_ReadBanks", "s_TemplateValues", "s_Resources" })
            {
                object value = typeof(ls.Globals).GetField(field, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                value.GetType().GetMethod("Clear").Invoke(value, null);
            }
            ((IDictionary)typeof(ls.GlobalTemplateManager).GetField("s_Templates", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
            typeof(ls.Globals).GetField("s_CurrentModule", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, IntPtr.Zero);
            foreach (string layers in new[] { "s_Layers", "s_TemplateLayers" })
                ((IDictionary)typeof(ls.Globals).GetField(layers, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
        }

        /// <summary>
        /// Shows a dialog through show while a tick answers the dialog of type T that it opened
        /// (once) and confirms any other dialog.
        /// </summary>
        static void Answering<T>(Action<T> answer, Action show) where T : Form
        {
            ModalLoops.UseUpEnded();
            bool answered = false;
            Exception failed = null;
            using (Timer timer = new Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    Form open = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible);
                    if (open is T && !answered)
                    {
                        answered = true;
                        try
                        {
                            answer((T)open);
                        }
                        catch (Exception exc)
                        {
                            failed = exc;
                            open.DialogResult = DialogResult.Cancel;
                        }
                    }
                    else if (open != null && !(open is T))
                    {
                        // The import's confirmation.
                        open.DialogResult = DialogResult.OK;
                    }
                };
                timer.Start();
                show();
            }
            Assert.Null(failed);
        }

        static List<T> FindAll<T>(Control parent) where T : Control
        {
            List<T> found = new List<T>();
            foreach (Control control in parent.Controls)
            {
                if (control is T)
                    found.Add((T)control);
                found.AddRange(FindAll<T>(control));
            }
            return found;
        }

        static void Create(EditorBrowser browser, string name)
        {
            browser.SetSelectedBrowserTab(EditorBrowser.EBrowserTabType.EBROWSER_CREATE);
            FindAll<TextBox>(browser).Single().Text = name;
            FindAll<Button>(browser).Single(b => b.Text == "OK").PerformClick();
        }

        static List<string> Listed(EditorBrowser browser)
        {
            return FindAll<ListBox>(browser).First().Items.Cast<EditorBrowserContentItem>().Select(item => item.ItemName).ToList();
        }

        static void Open(EditorBrowser browser, string name)
        {
            ListBox projects = FindAll<ListBox>(browser).First();
            projects.SelectedItem = projects.Items.Cast<EditorBrowserContentItem>().Single(item => item.ItemName == name);
            FindAll<Button>(browser).Single(b => b.Text == "OK").PerformClick();
        }

        /// <summary>
        /// The first run: the picker at the start makes the project Keep; it gets the levels Town
        /// and Camp and a root template, and Project Settings picks Town as its startup level;
        /// File > New project makes Empty; File > Open project opens Keep again, at Town, where a
        /// light probe is placed and saved.
        /// </summary>
        void FirstRun()
        {
            StartRun();
            string bank = System.IO.Path.Combine(ToolFramework.Instance.GameDataPath, "Public", m_Keep, "RootTemplates", "RootTemplates.lsx");
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(bank));
            File.WriteAllLines(bank, new[] { "Template\tlightProbe\t" + m_ProbeRoot, "Name\tProbe", "LightProbe\t1\t6\t0\tFalse\tTrue\t0\t0\t0\t0\t0\t0" });
            Answering<EditorBrowser>(browser => Create(browser, m_Keep), () => GlassesStart.OpenProject(m_Plugins));
            Assert.Equal(m_Keep, Projects.GetActiveProject().GetName());
            foreach (string level in new[] { "Town", "Camp" })
                Directory.CreateDirectory(new LevelObject(m_Keep, level).ProjectPath.Replace('\\', System.IO.Path.DirectorySeparatorChar));

            // Project > Project Settings...
            typeof(EoCPlugin.ProjectPlugin).GetMethod("OpenSettings", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(m_Plugins.GetPlugin<EoCPlugin.ProjectPlugin>(), new object[] { null, EventArgs.Empty });
            using (ModSettingsForm settings = Application.OpenForms.OfType<ModSettingsForm>().Single())
            {
                ComboBox startupLevel = (ComboBox)settings.Controls.Find("cmbStartupLevel", true).Single();
                Assert.Equal(new[] { "", "Camp", "Town" }, startupLevel.Items.Cast<string>().OrderBy(l => l));
                startupLevel.SelectedItem = "Town";
                ((Button)settings.Controls.Find("btnSave", true).Single()).PerformClick();
            }

            Answering<EditorBrowser>(browser => Create(browser, m_Empty), () => Projects.NewProject(null, EventArgs.Empty));
            Assert.Equal(m_Empty, Projects.GetActiveProject().GetName());
            Assert.Empty(m_Loaded);

            Answering<EditorBrowser>(browser => Open(browser, m_Keep), () => Projects.OpenProject(null, EventArgs.Empty));
            Assert.Equal(new[] { "Town" }, m_Loaded);
            Assert.NotNull(EntityRegistry.Instance.CreateObjectAt(m_ProbeRoot, new Vector3(1, 2, 3), true, false));
            Assert.True(m_Save.PerformSaveTasks());
            NewProcess();
        }

        [Fact]
        public void TheNextRunsPicker_ListsBothProjects_AndEachOpensAtItsStartupLevelOrNone()
        {
            FirstRun();
            StartRun();
            List<string> listed = null;
            Answering<EditorBrowser>(browser =>
            {
                listed = Listed(browser);
                Open(browser, m_Keep);
            }, () => GlassesStart.OpenProject(m_Plugins));

            Assert.Contains(m_Keep, listed);
            Assert.Contains(m_Empty, listed);
            Assert.Equal(new[] { "Town" }, m_Loaded);
            Assert.Equal(new Vector3(1, 2, 3), Assert.Single(MLightProbeManager.Instance.Objects.Values).Position);
            // Project Settings shows the startup level that it saved.
            typeof(EoCPlugin.ProjectPlugin).GetMethod("OpenSettings", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(m_Plugins.GetPlugin<EoCPlugin.ProjectPlugin>(), new object[] { null, EventArgs.Empty });
            using (ModSettingsForm settings = Application.OpenForms.OfType<ModSettingsForm>().Single())
                Assert.Equal("Town", ((ComboBox)settings.Controls.Find("cmbStartupLevel", true).Single()).SelectedItem);

            Answering<EditorBrowser>(browser => Open(browser, m_Empty), () => Projects.OpenProject(null, EventArgs.Empty));
            Assert.Equal(m_Empty, FrameworkPlugin.MModManager.ActiveMod.Name);
            Assert.Null(m_Game.CurrentLevel);
            Assert.Equal(new[] { "Town" }, m_Loaded);
        }

        [Fact]
        public void TheNextRunsUnattendedBuild_OpensTheNamedProject_BuildsBothLevelsAndEnds()
        {
            FirstRun();
            StartRun();
            // What InitBuildCmd does with -buildLevels=Town;Camp, before the project opens.
            BuildCMD cmd = (BuildCMD)Activator.CreateInstance(typeof(BuildCMD), true);
            cmd.SetLevels("Town;Camp");
            m_Game.ClientGamePaused += cmd.AiGridActivated;
            m_Game.ServerIdle += cmd.Execute;
            m_Game.CanLoadLevel = false;
            try
            {
                // The project argument names a known project: no picker shows.
                ToolFramework.Instance.Arguments["project"] = m_Keep;
                Answering<EditorBrowser>(browser => Assert.Fail("The picker showed."), () => GlassesStart.OpenProject(m_Plugins));
                Assert.Equal(m_Keep, Projects.GetActiveProject().GetName());
                // The build loads its first level; the startup level is not loaded besides it.
                Assert.Single(m_Loaded);

                // At each level's next frame the game pauses its client and the build saves the
                // level at its next tick, then goes on to the next one or ends the run.
                BuildCMDTests.Tick();
                BuildCMDTests.Tick();
                BuildCMDTests.Tick();
                BuildCMDTests.AssertTerminates(BuildCMDTests.Tick);
                Assert.Equal(new[] { "Camp", "Town" }, m_Loaded.OrderBy(l => l));
            }
            finally
            {
                m_Game.ClientGamePaused -= cmd.AiGridActivated;
                m_Game.ServerIdle -= cmd.Execute;
                m_Game.CanLoadLevel = true;
            }
        }

        [Fact]
        public void AProjectImportedThroughTheBrowser_IsListedAtItsRefresh_AndOpens()
        {
            // A project made in one run, then handed over in another data folder.
            StartRun();
            Answering<EditorBrowser>(browser => Create(browser, m_Handed), () => GlassesStart.OpenProject(m_Plugins));
            Guid handed = FrameworkPlugin.MModManager.ActiveMod.GUID;
            string other = System.IO.Path.Combine(m_Root, "other", "Mods");
            Directory.CreateDirectory(other);
            Directory.Move(System.IO.Path.Combine(ToolFramework.Instance.GameDataPath, "Mods", m_Handed), System.IO.Path.Combine(other, m_Handed));
            NewProcess();

            StartRun();
            List<string> listed = null;
            bool imported = false;
            Answering<EditorBrowser>(browser =>
            {
                listed = Listed(browser);
                browser.BeginInvoke((Action)(() =>
                {
                    imported = browser.ImportProject(System.IO.Path.Combine(other, m_Handed));
                    browser.DialogResult = DialogResult.Cancel;
                }));
            }, () => GlassesStart.OpenProject(m_Plugins));
            Assert.DoesNotContain(m_Handed, listed);
            Assert.True(imported);

            // File > Open project... shows the browser again.
            Answering<EditorBrowser>(browser =>
            {
                listed = Listed(browser);
                Open(browser, m_Handed);
            }, () => Projects.OpenProject(null, EventArgs.Empty));
            Assert.Contains(m_Handed, listed);
            Assert.Equal(handed, FrameworkPlugin.MModManager.ActiveMod.GUID);
            Assert.Equal(m_Handed, Projects.GetActiveProject().GetName());
        }

        [Fact]
        public void AModuleMadeWithADependency_DependsOnItInTheNextRun()
        {
            StartRun();
            Answering<EditorBrowser>(browser => Create(browser, m_Keep), () => GlassesStart.OpenProject(m_Plugins));
            Directory.CreateDirectory(new LevelObject(m_Keep, "Town").ProjectPath.Replace('\\', System.IO.Path.DirectorySeparatorChar));
            // File > New module... on Keep.
            Answering<NewModuleForm>(form =>
            {
                form.Controls.Find("txtName", true).Single().Text = m_Empty;
                ((ListView)form.Controls.Find("lvDepMods", true).Single()).Items.Cast<ListViewItem>().Single(item => item.Text == m_Keep).Checked = true;
                ((Button)form.Controls.Find("btnCreate", true).Single()).PerformClick();
            }, () => m_Plugins.GetPlugin<ModulePlugin>().NewModule());
            NewProcess();

            StartRun();
            ToolFramework.Instance.Arguments["project"] = m_Empty;
            Answering<EditorBrowser>(browser => Assert.Fail("The picker showed."), () => GlassesStart.OpenProject(m_Plugins));
            Assert.Equal(new[] { m_Keep, m_Empty }, FrameworkPlugin.MModManager.ActiveMod.GetLoadOrderedNames());
            Assert.Equal(new[] { "Town" }, m_Plugins.GetPlugin<LevelPlugin>().GetAvailableLevels(true));
        }

        /// <summary>
        /// The effect editor's toolbar command (TryCreateEffectEditorDialog; the plugin's Start
        /// puts it on the WPF toolbar): the editor shown, or null when it could not open.
        /// </summary>
        static EffectEditorForm OpenEffectEditor(EffectEditorPlugin plugin)
        {
            bool opened = (bool)typeof(EffectEditorPlugin).GetMethod("TryCreateEffectEditorDialog", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(plugin, null);
            return opened ? Application.OpenForms.OfType<EffectEditorForm>().Single() : null;
        }

        /// <summary>
        /// In the open effect editor: File > New, named in the project's effects folder (as the
        /// Save As dialog names it), File > Save; then the editor closes and opens again, and its
        /// effect browser lists the effects of the project's folder.
        /// </summary>
        static List<string> SaveNewEffect(EffectEditorPlugin plugin, string name)
        {
            EffectEditorForm editor = OpenEffectEditor(plugin);
            Assert.NotNull(editor);
            editor.OpenEffectDocument();
            EffectDocument effect = EffectEditorDocumentManager.Instance.Documents.OfType<EffectDocument>().Single();
            effect.FileName = FrameworkPlugin.EffectEditorEffectsSourcePath + name;
            Assert.True(EffectEditorDocumentManager.Instance.SaveDocument(effect));
            editor.Close();

            editor = OpenEffectEditor(plugin);
            Assert.NotNull(editor);
            List<string> listed = FindAll<VerticalCategoryList>(editor).Single().Items.Select(item => item.Text).ToList();
            editor.Close();
            return listed;
        }

        [Fact]
        public void OnAProjectMadeThroughTheBrowser_TheEffectEditorOpens_AndListsTheEffectsSavedInIt_InThisRunAndTheNext()
        {
            StartRun();
            EffectEditorPlugin effects = new EffectEditorPlugin();
            m_Plugins.AddPlugin(effects);
            Answering<EditorBrowser>(browser => Create(browser, m_Keep), () => GlassesStart.OpenProject(m_Plugins));
            Assert.Contains("Sparks.lsefx", SaveNewEffect(effects, "Sparks.lsefx"));
            Assert.True(File.Exists(System.IO.Path.Combine(ToolFramework.Instance.EditorDataPath, "Mods", m_Keep, "Assets", "Effects", "Effects", "Sparks.lsefx")));
            NewProcess();

            StartRun();
            effects = new EffectEditorPlugin();
            m_Plugins.AddPlugin(effects);
            ToolFramework.Instance.Arguments["project"] = m_Keep;
            Answering<EditorBrowser>(browser => Assert.Fail("The picker showed."), () => GlassesStart.OpenProject(m_Plugins));
            List<string> listed = SaveNewEffect(effects, "Smoke.lsefx");
            Assert.Contains("Sparks.lsefx", listed);
            Assert.Contains("Smoke.lsefx", listed);
        }

        /// <summary>
        /// The script editor's search in all scripts finds nothing in the project, and the stats
        /// editor's project tree, as it is made at the editor's first opening, lists the project.
        /// </summary>
        void AssertScriptsAndStatsOpen()
        {
            using (ScriptSearchDialog search = new ScriptSearchDialog(MScriptManager.ScriptEditor))
                Assert.Equal("Viewing: 0 of 0 results", ScriptEditorTests.Find(search, "DisplayText"));
            MScriptManager.ScriptEditor.Dispose();
            var stats = (Stats.StatsDataModel.Project.ProjectManager)Activator.CreateInstance(typeof(Stats.StatsDataModel.Project.ProjectManager), BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { ToolFramework.Instance.EditorDataPath }, null);
            Assert.Contains(m_Keep, stats.Projects.Container.ProjectList.Select(project => project.Name));
        }

        [Fact]
        public void OnAProjectMadeThroughTheBrowser_TheScriptSearchAndTheStatsEditorOpen_InThisRunAndTheNext()
        {
            StartRun();
            Answering<EditorBrowser>(browser => Create(browser, m_Keep), () => GlassesStart.OpenProject(m_Plugins));
            AssertScriptsAndStatsOpen();
            NewProcess();

            StartRun();
            ToolFramework.Instance.Arguments["project"] = m_Keep;
            Answering<EditorBrowser>(browser => Assert.Fail("The picker showed."), () => GlassesStart.OpenProject(m_Plugins));
            AssertScriptsAndStatsOpen();
        }

        /// <summary>
        /// The resource plugin with the content browser panel that its Start registers (its Start
        /// also binds a menu shortcut on the WPF window, which doesn't load under Mono).
        /// </summary>
        ResourceManagerPlugin StartResources()
        {
            ResourceManagerPlugin resources = new ResourceManagerPlugin();
            m_Plugins.AddPlugin(resources);
            ToolFramework.Instance.ServiceManagerInstance.GetService<PanelService>().AddPanel(new ContentBrowser());
            return resources;
        }

        /// <summary>
        /// A new run opening Keep (by the start's project argument) and its package.
        /// </summary>
        ResourceDialog ReopenKeepPackage()
        {
            StartRun();
            ResourceManagerPlugin resources = StartResources();
            ToolFramework.Instance.Arguments["project"] = m_Keep;
            Answering<EditorBrowser>(browser => Assert.Fail("The picker showed."), () => GlassesStart.OpenProject(m_Plugins));
            return OpenProjectPackage(resources);
        }

        /// <summary>
        /// The Resources button's dialog (ResourceManagerPlugin.CreatePanel), its content browser
        /// showing the project's package.
        /// </summary>
        ResourceDialog OpenProjectPackage(ResourceManagerPlugin resources)
        {
            resources.CreatePanel(null);
            ResourceDialog dialog = Application.OpenForms.OfType<ResourceDialog>().Single();
            dialog.Browser.SelectPackage(m_Keep);
            Assert.Equal(m_Keep, dialog.Browser.FirstActivePackage);
            return dialog;
        }

        static List<string> ListedResources(ResourceDialog dialog)
        {
            return FindAll<ListView>(dialog.Browser).Single().Items.Cast<ListViewItem>().Select(item => item.Text).ToList();
        }

        [Fact]
        public void OnAProjectMadeThroughTheBrowser_AResourceImportedIntoItsPackage_IsListedThere_InThisRunAndTheNext()
        {
            StartRun();
            ResourceManagerPlugin resources = StartResources();
            Answering<EditorBrowser>(browser => Create(browser, m_Keep), () => GlassesStart.OpenProject(m_Plugins));
            ResourceDialog dialog = OpenProjectPackage(resources);
            Assert.Empty(ListedResources(dialog));
            // The content browser's Add... with Rock.dds chosen in its file dialog.
            using (ImportResourceWizard wizard = new ImportResourceWizard(ls.EResourceType.TEXTURE, System.IO.Path.Combine(m_Root, "Rock.dds"), new ImportResourceExtraData()))
            {
                wizard.SelectedPackage = dialog.Browser.FirstActivePackage;
                wizard.OnBtnOKClick(null, EventArgs.Empty);
            }
            Assert.Equal(new[] { "Rock" }, ListedResources(dialog));
            dialog.Close();
            NewProcess();

            dialog = ReopenKeepPackage();
            Assert.Equal(new[] { "Rock" }, ListedResources(dialog));
            dialog.Close();
        }
    }
}
