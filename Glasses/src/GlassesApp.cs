/*
 * Starts and shuts down the editor application. The constructor creates the main window and routes
 * both WPF dispatcher exceptions and the window's Closing event to this class. Start then
 * registers the services, adds the plugins, subscribes to the game, starts the services, applies
 * unattended build switches, opens the project and shows the window. Shutdown is explicit and
 * takes two passes: the first close asks the game to exit and is cancelled, and the window closes
 * for real only after the game raises AppStopped. The m_AppStopped and m_Closing flags carry that
 * handshake between OnClosing and OnAppStopped.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using EditorFramework.Interfaces;
using AlnoTix;
using System.Diagnostics;
using BelraLor;
using UiLibrary;
using System.Windows;
using DortaLor;
using System.ComponentModel;
using System.Windows.Threading;

namespace Glasses
{
    class GlassesApp : Application, IApplication, IDisposable
    {
        /// <summary>
        /// Set when the game raises AppStopped. OnClosing reads it to decide whether a close may
        /// proceed, and IsRunning returns its negation.
        /// </summary>
        private bool m_AppStopped;
        /// <summary>
        /// Set when OnClosing cancels a close so the game can exit first. OnAppStopped uses it to
        /// know that it must send the close to the window again.
        /// </summary>
        private bool m_Closing;
        /// <summary>
        /// The handler delegate is kept in a field, so the delegate handed to native code stays
        /// reachable as long as this object is.
        /// </summary>
        public UnhandledExceptionCallBack m_ueHandler;
        private GlassesWindow m_Window;
        private string[] m_CommandLineArgs = null;

        public GlassesApp(string[] args)
        {
            m_AppStopped = false;
            m_Closing = false;

            m_Window = new GlassesWindow();
            m_CommandLineArgs = args;

            // Exceptions on the UI thread are reported through Helpers.Error, with the text built
            // by CollectExceptionInfo.
            DispatcherUnhandledException += OnDispatcherUnhandledException;
            // With explicit shutdown, closing a window does not end the application; GlassesWindow
            // calls Shutdown itself when it handles WM_DESTROY.
            ShutdownMode = ShutdownMode.OnExplicitShutdown;
            // OnClosing can cancel the native close; GlassesWindow destroys the window only when
            // no handler set Cancel.
            m_Window.Closing += OnClosing;
        }

        /// <summary>
        /// Brings the editor up: the native exception filter, the framework's paths, the services
        /// with the main dock panel and level view, the plugins, their start, the unattended build
        /// switches, the project, then the window.
        /// </summary>
        public void Start()
        {
            // The native filter is installed before any of the later startup steps run.
            InitializeExceptionHandler();
            GlassesStart.SetFrameworkParts();
            // StartServices must come before InitPlugins, because InitPlugins fetches the
            // PluginService that StartServices registers.
            StartServices();
            InitPlugins();

            // The game is registered by the EoC plugin when InitPlugins creates it.
            IGame game = ToolFramework.Instance.Game;
            // The game is dereferenced at once, so InitPlugins must already have created the
            // plugin that registers it.
            game.AppStopped += OnAppStopped;
            game.ModuleLoaded += OnModuleLoaded;
            game.SessionLoaded += OnSessionLoaded;

            // The services are started only after every plugin has been added.
            InitServices();
            // InitBuildCmd subscribes to the game and looks up the EoC plugin, so it needs both to
            // exist.
            InitBuildCmd();
            GlassesStart.OpenProject(ToolFramework.Instance.ServiceManagerInstance.GetService<PluginService>());
            ShowWindow();
        }

        private void DisposeWindow()
        {
            IDisposable window = m_Window;
            if (window != null)
                window.Dispose();
        }

        public void ShowWindow()
        {
            m_Window.Show();
        }

        public unsafe void InitializeExceptionHandler()
        {
            m_ueHandler = Module1.NativeUnhandledExceptionHandler;
            Module1.SetUnhandledExceptionFilter(m_ueHandler);
        }

        private static unsafe int NativeVectoredExceptionHandler(_EXCEPTION_POINTERS* exceptionInfo)
        {
            return Module1.NativeUnhandledExceptionHandler(exceptionInfo);
        }

        /// <summary>
        /// Runs when the game reports that it has stopped. If OnClosing deferred a close, this
        /// sends the close to the native window again; this time OnClosing finds m_AppStopped set
        /// and lets the close through.
        /// </summary>
        private unsafe void OnAppStopped(object sender, EventArgs e)
        {
            m_AppStopped = true;
            if (m_Closing)
                Module1.CloseWindow((HWND__*)m_Window.Handle.ToPointer());
        }

        private void OnDispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            Helpers.Error(CollectExceptionInfo(e.Exception), true, true);
        }

        /// <summary>
        /// Builds the report text. It starts with the assembly's file name and version if the
        /// assembly file exists, then gives the type, message and stack trace of the exception and
        /// of each inner exception, numbered from depth 0. After the inner exception at depth 5 is
        /// written, depth becomes 6; if another inner exception follows, a note is added and the
        /// loop stops. So at most six inner exceptions are listed, and a chain of exactly six ends
        /// without the note.
        /// </summary>
        private string CollectExceptionInfo(Exception exception)
        {
            var sb = new StringBuilder();

            var executingAssembly = Assembly.GetExecutingAssembly();
            if (BelraLor.IO.File.Exists((Path)executingAssembly.Location))
            {
                var fvi = FileVersionInfo.GetVersionInfo(executingAssembly.Location);

                var appFileName = fvi.FileName;
                var appVersion = fvi.FileVersion;

                sb.AppendFormat("{0} [version {1}]\n\n", appFileName, appVersion);
            }

            sb.Append("Unhandled exception!\n");
            sb.AppendFormat("\n Exception Type: {0}", exception.GetType().FullName);
            sb.AppendFormat("\n Description: {0}", exception.Message);
            sb.AppendFormat("\n StackTrace:\n{0}", exception.StackTrace);

            var depth = 0;
            var innerException = exception.InnerException;
            while (innerException != null)
            {
                sb.AppendFormat("\n\nInner exception (depth {0}):\n", depth);
                sb.AppendFormat("\n Exception Type: {0}", innerException.GetType().FullName);
                sb.AppendFormat("\n Description: {0}", innerException.Message);
                sb.AppendFormat("\n StackTrace:\n{0}", innerException.StackTrace);

                innerException = innerException.InnerException;
                depth++;

                if (depth > 5 && innerException != null)
                {
                    sb.Append("\n\nInner exception depth has exceeded 5, breaking early...");
                    break;
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Registers the services in a fixed order. Several of them are tied to parts of the window
        /// as they are added (the docking manager, the toolbar tray, the main menu), so the window
        /// must already exist, and it does because the constructor creates it.
        /// </summary>
        private void StartServices()
        {
            ToolFramework.Instance.ServiceManagerInstance.AddService(new CommandService());
            ToolFramework.Instance.ServiceManagerInstance.AddService(new PluginService());

            PanelService panelService = new PanelService();
            ToolFramework.Instance.ServiceManagerInstance.AddService(panelService);
            Path configFolder = FileAccess.ConfigFileFolder;
            // The panel service gets its config folder before the docking manager is set.
            panelService.ConfigFolder = configFolder;
            panelService.SetDockingManager(m_Window.WpfContent.DockingManager);
            // The level's dock panel becomes the docking manager's document before the bottom
            // panels are added around it.
            m_Window.SetMainDockPanel(GlassesStart.CreateMainDockPanel());
            // The message service shows its messages and background tasks in MessagePlugin's panels.
            panelService.AddPanel(new MessagePlugin.MessagePanel(ToolFramework.Instance.MessageService), EDockState.DockBottom);
            MessagePlugin.AsyncTaskPanel.BackgroundTaskPanel taskPanel = new MessagePlugin.AsyncTaskPanel.BackgroundTaskPanel();
            // The task panel is made the message service's task host before it is docked.
            ToolFramework.Instance.MessageService.TaskHost = taskPanel;
            panelService.AddPanel(taskPanel, "Background Tasks", EDockState.DockBottom);

            ToolFramework.Instance.ServiceManagerInstance.AddService(new InteractionModeService());

            ToolBarService toolbarService = new ToolBarService();
            ToolFramework.Instance.ServiceManagerInstance.AddService(toolbarService);
            toolbarService.AddToolBarsToDictionary(m_Window.WpfContent.TopToolBarTray);

            // Menu strip needs to be loaded before the plugins are loaded cause plugins may add themselves to the menu
            MenuBarService menubar = new MenuBarService();
            ToolFramework.Instance.ServiceManagerInstance.AddService(menubar);
            menubar.SetMenuStrip(m_Window.WpfContent.MainMenu);
            // These seven top-level menus are created in advance. The layout items below, and any
            // plugin, can then add sub items under these names; the layout items need "Options" to
            // be among them.
            menubar.AddGenericMenuItems(new string[] { "File", "View", "Project", "Options", "Tools", "Level", "Modding" });
            foreach (System.Windows.Forms.ToolStripMenuItem layoutItem in GlassesStart.CreateLayoutMenuItems())
                menubar.AddSubMenuItem("Options", layoutItem);
            ToolFramework.Instance.ServiceManagerInstance.AddService(new OptionService());
            ToolFramework.Instance.ServiceManagerInstance.AddService(new SideBarService());
            ToolFramework.Instance.ServiceManagerInstance.AddService(new TickService());
            ToolFramework.Instance.ServiceManagerInstance.AddService(new ErrorService());
            ToolFramework.Instance.ServiceManagerInstance.AddService(new SaveService());
            ToolFramework.Instance.ServiceManagerInstance.AddService(new RightClickService());
            ToolFramework.Instance.ServiceManagerInstance.AddService(new FileEventService());
            ToolFramework.Instance.ServiceManagerInstance.AddService(new ShortcutService());
            ToolFramework.Instance.ServiceManagerInstance.AddService(GlassesStart.CreatePreviewService());
        }

        /// <summary>
        /// Adds every plugin to the plugin service in a fixed order. Two of them, the Genome editor
        /// and the Jira plugin, are added only when FileAccess.Instance.IsBuildExternal is false.
        /// </summary>
        private void InitPlugins()
        {
            PluginService pluginService = ToolFramework.Instance.ServiceManagerInstance.GetService<PluginService>();
            pluginService.AddPlugin(new DortaLor.FrameworkPlugin());
            pluginService.AddPlugin(new DortaLor.RootTemplatePlugin());
            pluginService.AddPlugin(new DortaLor.SelectionPlugin());
            pluginService.AddPlugin(new EoCPlugin.EoCPluginClass());
            pluginService.AddPlugin(new DortaLor.ProjectPlugin(new EoCPlugin.BrowserPluginHelper()));
            pluginService.AddPlugin(new DortaLor.ModulePlugin());
            pluginService.AddPlugin(new DortaLor.ResourceManagerPlugin());
            pluginService.AddPlugin(new DortaLor.AtmospherePlugin());
            pluginService.AddPlugin(new EoCPlugin.EoCPreAndPostRenderPlugin());
            pluginService.AddPlugin(new EoCPlugin.TerrainPlugin());
            pluginService.AddPlugin(new EoCPlugin.AIPlugin());
            pluginService.AddPlugin(new EoCPlugin.CharactersPlugin());
            pluginService.AddPlugin(new EoCPlugin.ItemsPlugin());
            pluginService.AddPlugin(new EoCPlugin.CombatGroupPlugin());
            pluginService.AddPlugin(new DortaLor.LightPlugin());
            pluginService.AddPlugin(new DortaLor.LightProbePlugin());
            pluginService.AddPlugin(new DortaLor.InvalidObjectPlugin());
            pluginService.AddPlugin(new DortaLor.DecalPlugin());
            pluginService.AddPlugin(new EoCPlugin.SplinePlugin());
            pluginService.AddPlugin(new DortaLor.DummyPlugin());
            pluginService.AddPlugin(new DortaLor.ReferencePlugin());
            pluginService.AddPlugin(new EoCPlugin.TriggersPlugin());
            pluginService.AddPlugin(new EoCPlugin.WallConstructionPlugin());
            pluginService.AddPlugin(new DortaLor.DecalPainterPlugin());
            pluginService.AddPlugin(new EoCPlugin.LevelPlugin());
            pluginService.AddPlugin(new LSMaterialPlugin.MaterialPlugin());
            pluginService.AddPlugin(new EoCPlugin.ScriptPlugin());
            pluginService.AddPlugin(new EoCPlugin.AlignmentPlugin());
            pluginService.AddPlugin(new ResourceSelectorPlugin.Plugin());
            pluginService.AddPlugin(new RootTemplateSelectorPlugin.RootTemplateSelectorPlugin());
            
            if (!FileAccess.Instance.IsBuildExternal)
            {
                pluginService.AddPlugin(new Genome.AnimEditor.GenomeEditorPlugin());
            }

            pluginService.AddPlugin(new DortaLor.GridPlugin());
            pluginService.AddPlugin(new DortaLor.EffectsPlugin());
            pluginService.AddPlugin(new QuaroDex.EngineLayer.EffectEditor.EffectEditorPlugin());
            pluginService.AddPlugin(new QuaroDex.EngineLayer.EffectPreviewerPlugin.EffectPreviewerPlugin());
            pluginService.AddPlugin(new DortaLor.PrefabPlugin());
            pluginService.AddPlugin(new DortaLor.InstancePlugin());
            pluginService.AddPlugin(new StoryPlugin.StoryEditorPlugin());
            pluginService.AddPlugin(new EoCPlugin.SelectDoubleVisuals());

            // The dialog plugin's static game imports come from the EoC plugin class and are set
            // before the dialog plugin instance is created and added.
            AlreRio.DialogPlugin.SetGameImports(EoCPlugin.EoCPluginClass.GetDialogGameImports());
            pluginService.AddPlugin(new AlreRio.DialogPlugin());
            
            pluginService.AddPlugin(new DortaLor.TranslatedStringKeyPlugin());
            pluginService.AddPlugin(new DortaLor.TextureAtlasPlugin());
            pluginService.AddPlugin(new DortaLor.ViewModePlugin());
            pluginService.AddPlugin(new EoCPlugin.EoCViewModePlugin());
            pluginService.AddPlugin(new DortaLor.OBJExporterPlugin());
            pluginService.AddPlugin(new EoCPlugin.EoCWorldMapRendererPlugin());
            pluginService.AddPlugin(new EoCPlugin.PublishPlugin());
            pluginService.AddPlugin(new EoCPlugin.ProjectPlugin());
            pluginService.AddPlugin(new EoCUI.FixPlugin.FixomaticPlugin());
            pluginService.AddPlugin(new EoCPlugin.LevelTemplatePlugin());
            pluginService.AddPlugin(new VCPlugin.VersionControlPlugin());
            pluginService.AddPlugin(new TagEditor.TagEditorPlugin());
            pluginService.AddPlugin(new VoiceBarkPlugin.VoiceBark());
            pluginService.AddPlugin(new EoCPlugin.TextSearchPlugin());
            pluginService.AddPlugin(new WorldOutlinerPlugin.WorldOutliner.WOPlugin());
            pluginService.AddPlugin(new Journal.JournalEditor.JournalEditorPlugin());
            pluginService.AddPlugin(new GalroTec.EditorPanelsPlugin());
            pluginService.AddPlugin(new Stats.StatsEditor.StatsEditorPlugin());

            if (!FileAccess.Instance.IsBuildExternal)
            {
                pluginService.AddPlugin(new EoCPlugin.JiraPlugin());
            }

            pluginService.AddPlugin(new EoCUI.TEAnalyzer.TEAnalyzerPlugin());
            pluginService.AddPlugin(new AutoSavePlugin());
        }

        /// <summary>
        /// Each recognized switch is removed from ToolFramework.Instance.Arguments once it is
        /// consumed, and is forwarded to the BuildCMD singleton. Only buildLevels and commit pass
        /// on their values; the other switches act as flags. For example, "buildLevels" with the
        /// value "L" leads to SetLevels("L").
        /// </summary>
        private void InitBuildCmd()
        {
            Dictionary<string, string> arguments = ToolFramework.Instance.Arguments;
            BuildCMD buildCmd = BuildCMD.Instance;
            string value = null;

            if (arguments.TryGetValue("buildStory", out value))
            {
                arguments.Remove("buildStory");
                buildCmd.BuildStory();
            }

            if (arguments.TryGetValue("buildPortraits", out value))
            {
                arguments.Remove("buildPortraits");
                buildCmd.BuildPortraits();
            }

            if (arguments.TryGetValue("buildLevels", out value))
            {
                arguments.Remove("buildLevels");
                buildCmd.SetLevels(value);
            }

            if (arguments.TryGetValue("buildProbes", out value))
            {
                arguments.Remove("buildProbes");
                buildCmd.BuildProbes();
            }

            if (arguments.TryGetValue("buildEffectsData", out value))
            {
                arguments.Remove("buildEffectsData");
                buildCmd.BuildEffectsData();
            }

            if (arguments.TryGetValue("commit", out value))
            {
                arguments.Remove("commit");
                buildCmd.SetCommitMessage(value);
            }

            // The build does not run here. When BuildCMD reports an assignment, the build is
            // driven by events: AiGridActivated on ClientGamePaused and Execute on the EoC
            // plugin's ServerIdle. Normal level loading is then turned off, the build logger is
            // turned on, the error service is disabled, and build mode is flagged.
            if (buildCmd.HasAssignment())
            {
                ToolFramework.Instance.Game.ClientGamePaused += buildCmd.AiGridActivated;
                EoCPlugin.EoCPluginClass eocPlugin = ToolFramework.Instance.ServiceManagerInstance.GetService<PluginService>().GetPlugin<EoCPlugin.EoCPluginClass>();
                eocPlugin.ServerIdle += buildCmd.Execute;
                eocPlugin.CanLoadLevel = false;
                eocPlugin.UseBuildLogger = true;
                ToolFramework.Instance.ServiceManagerInstance.GetService<ErrorService>().Enabled = false;
                ToolFramework.Instance.BuildModeActive = true;
            }
        }

        private void InitServices()
        {
            // All registered services are started first, so the lookups below find started
            // instances.
            ToolFramework.Instance.ServiceManagerInstance.StartServices();

            // Updateable objects tick whenever the dispatcher runs out of work, with the time since
            // the start and since the last tick.
            TickService tickService = ToolFramework.Instance.ServiceManagerInstance.GetService<TickService>();
            Stopwatch clock = Stopwatch.StartNew();
            double lastTime = 0.0;
            System.Windows.Interop.ComponentDispatcher.ThreadIdle += (sender, e) =>
            {
                // The time is measured from InitServices. For example, if the previous tick was at
                // 2.48 s and now is 2.50 s, UpdateTime receives (2.50, 0.02). The first tick's
                // delta is the whole time since start, because lastTime begins at 0.
                double now = clock.Elapsed.TotalSeconds;
                tickService.UpdateTime(now, (float)(now - lastTime));
                lastTime = now;
                tickService.Update(sender, e);
            };
            // The interaction mode service receives ticks through the tick service.
            tickService.AddUpdateableObject(ToolFramework.Instance.ServiceManagerInstance.GetService<InteractionModeService>());

            MenuBarService menubar = ToolFramework.Instance.ServiceManagerInstance.GetService<MenuBarService>();
            // The dark renderer is applied only if a menu bar service is registered.
            if (menubar != null)
            {
                menubar.Renderer = DarkThemeRenderer.Instance;
            }
        }

        private void UpdateCache()
        {
            string directoryName = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string fileName = directoryName + "\\CacheBuilder.exe";

            if (BelraLor.IO.File.Exists((Path)fileName))
            {
                MDBManager.UnloadDBCache();
                ProcessStartInfo processInfo = new ProcessStartInfo(fileName);
                processInfo.WorkingDirectory = directoryName;
                processInfo.Arguments = "-d \"" + ToolFramework.Instance.GameDataPath + "\"";
                Process.Start(processInfo).WaitForExit();
                MDBManager.LoadDBDCache();
            }
        }
        /// <summary>
        /// Each time the game loads a module, the story editor receives the EoC plugin's Osiris
        /// manager and auto-complete supplier again.
        /// </summary>
        private void OnModuleLoaded(object sender, EventArgs e)
        {
            StoryPlugin.StoryEditorPlugin.SetComponents(EoCPlugin.EoCPluginClass.GetOsirisManager(), EoCPlugin.EoCPluginClass.GetAutoCompleteSupplier());
        }

        /// <summary>
        /// After a session loads, two template-insertion actions are added to the auto-complete
        /// menu for the story type named "STRING".
        /// </summary>
        private void OnSessionLoaded(object sender, EventArgs e)
        {
            var type = StoryPlugin.StoryEditorPlugin.GetTypeID("STRING");
            StoryPlugin.StoryPanel.RegisterCustomAutoCompleteMenuAction(type, "Insert Item Template", EoCPlugin.MStoryTemplateCompletion.Instance.InsertItemTemplate);
            StoryPlugin.StoryPanel.RegisterCustomAutoCompleteMenuAction(type, "Insert Character Template", EoCPlugin.MStoryTemplateCompletion.Instance.InsertCharacterTemplate);
        }

        /// <summary>
        /// A close must pass two gates in order: the plugins must allow the level to unload, and
        /// the save service, if present, must stop. On the first pass the game is told to exit, the
        /// close is cancelled and m_Closing is set. After AppStopped, OnAppStopped closes the
        /// window again; both gates run once more, the tick service stops, and the close proceeds.
        /// </summary>
        private void OnClosing(object sender, CancelEventArgs e)
        {
            PluginService pluginServ = ToolFramework.Instance.ServiceManagerInstance.GetService<PluginService>();
            if (!pluginServ.CanLevelUnload())
            {
                e.Cancel = true;
                return;
            }

            SaveService saveServ = ToolFramework.Instance.ServiceManagerInstance.GetService<SaveService>();
            if (saveServ != null)
            {
                if (!saveServ.Stop())
                {
                    e.Cancel = true;
                    return;
                }
            }

            if (!m_AppStopped)
            {
                if (ToolFramework.Instance.Game != null)
                    ToolFramework.Instance.Game.Exit();
                e.Cancel = true;
                m_Closing = true;
            }
            else
            {
                TickService tickServ = ToolFramework.Instance.ServiceManagerInstance.GetService<TickService>();
                if(tickServ != null)
                    tickServ.Stop();
            }
        }

        private void EmptyMethod()
        {

        }

        /// <summary>
        /// Invoke at Background priority blocks until the dispatcher reaches that priority. Any
        /// work already queued at a higher priority has therefore run by the time this returns.
        /// </summary>
        public void FlushDispatcherQueue()
        {
            Dispatcher.Invoke(DispatcherPriority.Background, (Action)EmptyMethod);
        }

        protected override unsafe void OnExit(ExitEventArgs args)
        {
            Module1.SendMessageW((HWND__*)m_Window.Handle.ToPointer(), 16u, 0ul, 0);
        }

        /// <summary>
        /// True until the game raises AppStopped.
        /// </summary>
        public bool IsRunning => !m_AppStopped;

        public virtual IMainWindow EditorWindow => m_Window;

        /// <summary>
        /// Disposing the window also frees the GCHandle that keeps its window procedure delegate
        /// alive.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                DisposeWindow();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
