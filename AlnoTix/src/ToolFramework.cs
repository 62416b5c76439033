/*
 * Holds the editor's process-wide state in one lazily created instance: the main and render forms,
 * the dock panel, pickers and ray casters, data paths, autosave settings, and the service manager
 * that the editor's services live in. Init builds a fresh service manager, registers the core
 * services and then runs Setup. Setup wires the menus, the idle tick, the game interaction mode,
 * the control scheme and the configuration, and can stop start-up when the settings dialog is
 * aborted. RegisterGame subscribes to the game's lifecycle events and forwards each one to the
 * service manager, some after clearing the selection or toggling the status bar. The file also
 * declares an attribute for marking properties for undo/redo, and the event arguments that carry
 * the command undo and redo lists.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.IO;
using System.ComponentModel;
using System.Windows;
using System.Windows.Forms;

using WeifenLuo.WinFormsUI.Docking;

namespace AlnoTix
{
    public class ToolFramework
    {
        /// <summary>
        /// Records the dispatcher of whichever thread first reads Instance. That dispatcher is what
        /// InvokeMainThreadNeeded compares against until Init records it again.
        /// </summary>
        private ToolFramework()
        {
            m_MainThreadDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
            m_EditorDataPath = String.Empty;

            // The service manager and the message service exist from the first access on, so the
            // application can register its services and everybody can post messages.
            m_serviceManager = new ServiceManager();
            // The same MessageService object is registered again in Init, so messages posted
            // before and after Init reach one service.
            m_MessageService = new MessageService();
            m_serviceManager.AddService(m_MessageService);
        }

        private ToolFramework(ToolFramework a)
        {

        }

        /// <summary>
        /// Backing field for the single instance; it stays null until Instance is first read.
        /// </summary>
        private static ToolFramework m_toolFramework = null;

        /// <summary>
        /// The first get creates the instance. The null check takes no lock, so two threads racing
        /// on the first access could each construct one.
        /// </summary>
        public static ToolFramework Instance
        {
            get
            {
                if (m_toolFramework == null)
                {
                    m_toolFramework = new ToolFramework();
                }
                return m_toolFramework;
            }
        }

        private Form m_mainForm;
        private Form m_renderForm;
        private EntityStatusBar m_statusBar;
        private DockPanel m_mainDockPanel;

        private IGame m_Game;
        private ILineMan m_LineMan;
        private ServiceManager m_serviceManager;
        private IControlScheme m_currentControlScheme;

        private String m_gameDataPath;
        private String m_resourcePath;
        private String m_textureAtlasIconPath;

        private IRayCaster m_RayCaster;
        private IRayCaster m_gizmoRayCaster;
        private IBoxPicker m_boxPicker;
        private IBoxPicker m_gizmoBoxPicker;
        private IGroupGetter m_groupGetter;
        private IGroupIDGetter m_groupIDGetter;
        private Configuration m_configuration;

        private String m_EditorDataPath;
        private String m_AutoSaveDataPath;
        private String m_LevelDataPath;
        private String m_ModName;
        private String m_BuildServerPath;
        private String m_ToolSetName;
        private String m_WikiURL;
        private Double m_AutoSaveInterval;
        private Boolean m_AutoSaveEditorToGame;
        private Int32 m_AutoSaveCount;
        private uint m_MaxCommandHistory;
        private Int32 m_MemoryTiming;
        private Boolean m_OpenMessgepanelOnError;

        private CoordinateSystem m_CoordinateSystem;
        private EScaleCenter m_ScaleCenter;

        private MessageService m_MessageService;
        /// <summary>
        /// Readonly, so the dictionary object never changes; only its entries are added and
        /// removed.
        /// </summary>
        private readonly Dictionary<string, string> m_Arguments = new Dictionary<string, string>();

        /// <summary>
        /// Raised by the CoordinateSystemProperty setter on every assignment, including one that
        /// stores the value already held.
        /// </summary>
        public event EventHandler CoordinateSystemChanged;

        /// <summary>
        /// Used by InvokeMainThreadNeeded and InvokeMainThread to identify and reach the UI thread.
        /// </summary>
        System.Windows.Threading.Dispatcher m_MainThreadDispatcher;


        /// <summary>
        /// Init replaces this manager with a new one. Services added to the earlier manager before
        /// Init are not carried over, apart from the message service, which Init adds again.
        /// </summary>
        public ServiceManager ServiceManagerInstance { get { return m_serviceManager; } set { m_serviceManager = value; } }
        public Form MainForm { get { return m_mainForm; } set { m_mainForm = value; } }
        public Form RenderForm { get { return m_renderForm; } set { m_renderForm = value; } }
        public EntityStatusBar StatusBar { get { return m_statusBar; } set { m_statusBar = value; } }
        public DockPanel MainDockPanel { get { return m_mainDockPanel; } set { m_mainDockPanel = value; } }
        public String GameDataPath { get { return m_gameDataPath; } set { m_gameDataPath = value; } }
        public String ResourceDataPath { get { return m_resourcePath; } set { m_resourcePath = value; } }
        public String TextureAtlasIconPath { get { return m_textureAtlasIconPath; } set { m_textureAtlasIconPath = value; } }
        public IRayCaster RayCaster { get { return m_RayCaster; } set { m_RayCaster = value; } }
        public IRayCaster GizmoRayCaster { get { return m_gizmoRayCaster; } set { m_gizmoRayCaster = value; } }
        public IBoxPicker BoxPicker { get { return m_boxPicker; } set { m_boxPicker = value; } }
        public IBoxPicker GizmoBoxPicker { get { return m_gizmoBoxPicker; } set { m_gizmoBoxPicker = value; } }
        public IGroupGetter GroupGetter { get { return m_groupGetter; } set { m_groupGetter = value; } }
        public IGroupIDGetter GroupIDGetter { get { return m_groupIDGetter; } set { m_groupIDGetter = value; } }
        /// <summary>
        /// Read from Config.xml in the config folder on first use, unless set before.
        /// </summary>
        public Configuration Configuration
        {
            get
            {
                if (m_configuration == null)
                {
                    m_configuration = Configuration.Load(System.IO.Path.Combine(FileAccess.ConfigFileFolder, "Config.xml"));
                }
                return m_configuration;
            }
            set { m_configuration = value; }
        }
        public ILineMan LineMan { get { return m_LineMan; } set { m_LineMan = value; } }

        public IGame Game { get { return m_Game; } }

        /// <summary>
        /// The message service registered at construction; every part posts its messages here.
        /// </summary>
        public MessageService MessageService { get { return m_MessageService; } }

        /// <summary>
        /// Command line switches by name ("-name=value" gives "name" -> "value"); readers remove the
        /// switches they consume.
        /// </summary>
        public Dictionary<string, string> Arguments { get { return m_Arguments; } }

        /// <summary>
        /// True while the editor runs unattended build jobs from the command line.
        /// </summary>
        public Boolean BuildModeActive { get; set; }

        public Boolean IsEntityCacheEnabled { get; set; }

        /// <summary>
        /// The viewport the level is rendered in, set by the part that creates it.
        /// </summary>
        public ViewportPanel Viewport { get; set; }

        /// <summary>
        /// Returns null when no game is registered, instead of failing.
        /// </summary>
        public Camera MainCamera { get { return m_Game != null ? m_Game.MainCamera : null; } }

        /// <summary>
        /// Unlike MainCamera, this reads Game directly, so it needs a registered game.
        /// </summary>
        public Camera CurrentCamera { get { return Game.CurrentCamera; } }

        public String EditorDataPath { get { return m_EditorDataPath; } set { m_EditorDataPath = value; } }
        public Int32 AutoSaveCount { get { return m_AutoSaveCount; } set { m_AutoSaveCount = value; } }
        public Int32 MemoryTiming { get { return m_MemoryTiming; } set { m_MemoryTiming = value; } }
        public Boolean AutoSaveEditorToGame { get { return m_AutoSaveEditorToGame; } set { m_AutoSaveEditorToGame = value; } }
        public Double AutoSaveInterval { get { return m_AutoSaveInterval; } set { m_AutoSaveInterval = value; } }
        public String AutoSaveDataPath { get { return m_AutoSaveDataPath; } set { m_AutoSaveDataPath = value; } }
        /// <summary>
        /// Reads the same field as LevelDataPath; it has no setter of its own.
        /// </summary>
        public String LevelPathToSaveTo { get { return m_LevelDataPath; } }

        public String LevelDataPath
        {
            get { return m_LevelDataPath; }
            // Refreshes the window title only when the main form exists. With mod "Alpha" and
            // level "Levels/a.lvl", the title becomes "Selnotra Editor - Alpha - Levels/a.lvl".
            set
            {
                m_LevelDataPath = value;
                if (MainForm != null)
                    MainForm.Text = "Selnotra Editor - " + m_ModName + " - " + m_LevelDataPath;
            }
        }

        public String TitleModName
        {
            // Builds the same title as LevelDataPath, but writes to MainForm without checking it,
            // so it needs the main form to be set first.
            set
            {
                m_ModName = value;
                MainForm.Text = "Selnotra Editor - " + m_ModName + " - " + m_LevelDataPath;
            }
        }

        public String BuildServerPath { get { return m_BuildServerPath; } set { m_BuildServerPath = value; } }
        public String ToolSetName { get { return m_ToolSetName; } set { m_ToolSetName = value; } }
        /// <summary>
        /// Setting it loads the wiki help map that the help buttons read, when the file is there.
        /// </summary>
        public String WikiURL
        {
            get { return m_WikiURL; }
            // The value is stored even when it is empty or names no existing file; only the help
            // load is skipped.
            set
            {
                m_WikiURL = value;
                if (!string.IsNullOrEmpty(value) && BelraLor.IO.File.Exists((BelraLor.Path)value))
                {
                    WikiHelpPlugin.HelpManager.Instance.Load(value);
                }
            }
        }

        /// <summary>
        /// Read from Controls.xml in the config folder on first use, unless set before.
        /// </summary>
        public IControlScheme CurrentControlScheme
        {
            get
            {
                if (m_currentControlScheme == null)
                {
                    m_currentControlScheme = ControlScheme.Load(System.IO.Path.Combine(FileAccess.ConfigFileFolder, "Controls.xml"));
                }
                return m_currentControlScheme;
            }
            set { m_currentControlScheme = value; }
        }
        public CoordinateSystem CoordinateSystemProperty
        {
            get { return m_CoordinateSystem; }
            // Subscribers to CoordinateSystemChanged run synchronously inside this setter, after
            // the new value is stored.
            set
            {
                m_CoordinateSystem = value;
                CoordinateSystemChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public EScaleCenter ScaleCenterProperty { get { return m_ScaleCenter; } set { m_ScaleCenter = value; } }

        /// <summary>
        /// Needs Init to have registered the InteractionModeService in the current service manager.
        /// </summary>
        public IInteractionMode GetDefaultInteractionMode()
        {
            return ServiceManagerInstance.GetService<InteractionModeService>().GetDefaultInteractionMode();
        }

        /// <summary>
        /// True when the file lies in the folder of the active mod, under the editor data or the
        /// game data folder.
        /// </summary>
        public Boolean IsFileInActiveMod(string fileName)
        {
            // With no active mod name there is no mod folder to test, so every file counts as
            // outside it.
            if (string.IsNullOrEmpty(m_ModName) || string.IsNullOrEmpty(fileName))
            {
                return false;
            }
            // GetFullPath resolves a relative name against the current directory and normalises
            // separators, so both sides of the prefix test share one form.
            string file = System.IO.Path.GetFullPath(fileName);
            foreach (string root in new[] { m_EditorDataPath, m_gameDataPath })
            {
                if (string.IsNullOrEmpty(root))
                {
                    continue;
                }
                // The trailing separator stops a sibling folder from matching. With root "C:\Data"
                // and mod "Alpha", the folder is "C:\Data\Mods\Alpha\"; "C:\Data\Mods\Alpha\x.lvl"
                // matches, while "C:\Data\Mods\AlphaB\x.lvl" does not.
                string modFolder = System.IO.Path.GetFullPath(System.IO.Path.Combine(root, "Mods", m_ModName)) + System.IO.Path.DirectorySeparatorChar;
                // The comparison ignores case, in line with how Windows treats file paths.
                if (file.StartsWith(modFolder, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A new version control backend: Perforce when the configuration enables it, else one
        /// that does nothing.
        /// </summary>
        public BelraLor.IVersionControl BuildVersionControl()
        {
            // Reading Configuration can load Config.xml from the config folder, so the null check
            // guards against a load that returned nothing. Each call builds a new backend object.
            if (Configuration != null && Configuration.UseP4)
            {
                return new PerforcePlugin.PerforceVersionControl(new PerforcePlugin.PerforceConfiguration
                {
                    m_Uri = Configuration.Server,
                    m_User = Configuration.User,
                    m_Password = Configuration.Password,
                    m_WorkSpace = Configuration.Workspace
                });
            }
            return new BelraLor.NullVersionControl();
        }

        /// <summary>
        /// Laid out in the same field order as the Win32 MSG structure. The pointer-typed wParam
        /// and lParam take the platform's pointer size on both 32-bit and 64-bit processes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal unsafe struct tagMSG
        {
            public IntPtr hwnd;
            public uint message;
            public void* wParam;
            public void* lParam;
            public uint time;
            public tagPOINT pt;
        }

        [StructLayout(LayoutKind.Sequential)]
        internal struct tagPOINT
        {
            public int x;
            public int y;
        }

        /// <summary>
        /// Passed as the message buffer to PeekMessageW; it is never assigned.
        /// </summary>
        private unsafe static tagMSG* s_msg = null;
        [DllImport("user32.dll", EntryPoint = "PeekMessageW")]
        static unsafe extern int PeekMessageW(tagMSG* lpMsg, int hWnd, uint wMsgFilterMin, uint wMsgFilterMax, uint wRemoveMsg);

        /// <summary>
        /// True when the calling thread's queue holds no message. hWnd 0 covers every window of the
        /// thread and thread messages, filter 0 to 0 covers all message numbers, and remove flag 0
        /// (PM_NOREMOVE) leaves any message in the queue for the normal loop.
        /// </summary>
        public unsafe static bool AppStillIdle
        {
            get { return PeekMessageW(s_msg, 0, 0, 0, 0) == 0; }
        }

        public uint MaxCommandHistory
        {
            get { return m_MaxCommandHistory; }
            set { m_MaxCommandHistory = value; }
        }
        public Boolean OpenMessagePanelOnError { get { return m_OpenMessgepanelOnError; } set { m_OpenMessgepanelOnError = value; } }

        /// <summary>
        /// Order matters here. Setup looks up the menu bar, interaction mode, tick, option and tool
        /// bar services, so they must be registered first. Returns Setup's result, which is false
        /// when the settings dialog is aborted.
        /// </summary>
        public Boolean Init()
        {
            // Taken again so that the thread running Init becomes the main thread for
            // InvokeMainThread.
            m_MainThreadDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;

            // add empty editor path
            m_EditorDataPath = String.Empty; 
            // setup services:

            ServiceManagerInstance = new ServiceManager();

            // command service
            ToolFramework.Instance.ServiceManagerInstance.AddService(new CommandService());

            // plugin service
            ToolFramework.Instance.ServiceManagerInstance.AddService(new PluginService());

            // panel service
            ToolFramework.Instance.ServiceManagerInstance.AddService(new PanelService());

            // interaction mode service
            ToolFramework.Instance.ServiceManagerInstance.AddService(new InteractionModeService());

            // tool bar service
            ToolFramework.Instance.ServiceManagerInstance.AddService(new ToolBarService());

            // menu bar service
            ToolFramework.Instance.ServiceManagerInstance.AddService(new MenuBarService());

            // option service
            ToolFramework.Instance.ServiceManagerInstance.AddService(new OptionService());

            // message service
            ToolFramework.Instance.ServiceManagerInstance.AddService(m_MessageService);

            // side bar service
            ToolFramework.Instance.ServiceManagerInstance.AddService(new SideBarService());

            // service for all updateable objects
            ToolFramework.Instance.ServiceManagerInstance.AddService(new TickService());

            // service for catching and displaying .Net exceptions
            ToolFramework.Instance.ServiceManagerInstance.AddService( new ErrorService() );

            // service for monitoring machine state and saving
            ToolFramework.Instance.ServiceManagerInstance.AddService( new SaveService() );            
            
            // service for managing display of entity right-click menu
            ToolFramework.Instance.ServiceManagerInstance.AddService( new RightClickService() );

            // service for handling file events like Clipboard and Drag-n-Drop to the render form
            ToolFramework.Instance.ServiceManagerInstance.AddService( new FileEventService() );
            
            // service for shortcuts
            ToolFramework.Instance.ServiceManagerInstance.AddService(new ShortcutService());
            
            // Runs only after every service above is in the new manager.
            bool editorready = Setup();

            return editorready;
        }

        /// <summary>
        /// Each game event is forwarded to the service manager. Pause, resume, level unload and a
        /// few others first pass through handlers in this class that add selection or status bar
        /// work.
        /// </summary>
        public void RegisterGame(IGame game)
        {
            // A second registration throws. UnregisterGame clears the game and makes registration
            // possible again.
            if (m_Game != null)
            {
                throw new InvalidOperationException("The game can only be registered once.");
            }
            
            m_Game = game;
            
            m_Game.GameStarted += new EventHandler(OnGameStarted);
            m_Game.GameExits += new EventHandler(OnGameExits);
            m_Game.GamePaused += new EventHandler(OnGamePaused);
            m_Game.GameResumed += new EventHandler(OnGameUnPaused);
            m_Game.ClientGamePaused += new EventHandler(ServiceManagerInstance.OnClientGamePaused);
            m_Game.ClientGameResumed += new EventHandler(ServiceManagerInstance.OnClientGameUnpaused);
            m_Game.LevelLoaded += new EventHandler(OnLevelLoaded);
            m_Game.LevelStarted += new EventHandler(ServiceManagerInstance.OnLevelStarted);
            m_Game.LevelTemplateLoaded += new EventHandler(ServiceManagerInstance.OnLevelTemplateLoaded);
            m_Game.LevelUnloaded += new EventHandler(OnLevelUnloaded);
            m_Game.ModuleLoaded += new EventHandler(OnModuleLoaded);
            m_Game.ModuleUnloaded += new EventHandler(OnModuleUnloaded);
        }

        /// <summary>
        /// Asks a registered game to exit, then drops the reference. Calling it with no game
        /// registered only sets the field to null again.
        /// </summary>
        public void UnregisterGame()
        {
            if (m_Game != null)
            {
                m_Game.Exit();
            }
            m_Game = null;           
        }

        public Boolean InvokeMainThreadNeeded()
        {
            // True on any thread other than the one whose dispatcher was recorded last, by the
            // constructor or by Init.
            return System.Threading.Thread.CurrentThread != m_MainThreadDispatcher.Thread;
        }

        public Object InvokeMainThread(Delegate del, params Object[] args)
        {
            // BeginInvoke queues the delegate and returns at once without waiting for it to run.
            // The returned object is the dispatcher operation, not the delegate's result.
            return m_MainThreadDispatcher.BeginInvoke(del, args);
        }

        #region Events

        void OnGameStarted(object sender, EventArgs e)
        {
            ToolFramework.Instance.ServiceManagerInstance.OnGameStarted(sender, e);
        }

        void OnGameExits(object sender, EventArgs e)
        {
            ToolFramework.Instance.ServiceManagerInstance.OnGameExits(sender, e);
        }

        /// <summary>
        /// While the game is paused, the status bar is enabled so the editor can use it.
        /// </summary>
        void OnGamePaused(object sender, EventArgs e)
        {
            ToolFramework.Instance.ServiceManagerInstance.OnGamePaused(sender, e);
            if (StatusBar != null)
            {
                StatusBar.Enabled = true;
            }
        }

        /// <summary>
        /// Clears the selection before services hear of the resume, so no service sees a stale
        /// selection while the game runs. The status bar is disabled again afterwards.
        /// </summary>
        void OnGameUnPaused(object sender, EventArgs e)
        {
            // Deselect all
            SelectionManager.Instance.DeselectAll(this, true);           
            
            // Notify services that game execution is resumed
            ToolFramework.Instance.ServiceManagerInstance.OnGameUnPaused(sender, e);

            if (StatusBar != null)
            {
                StatusBar.Enabled = false;
            }
        }

        void OnLevelLoaded(object sender, EventArgs e)
        {
            ToolFramework.Instance.ServiceManagerInstance.OnLevelLoaded(sender, e);
        }

        /// <summary>
        /// Deselects before clearing the entity registry, then notifies services once both the
        /// selection and the registry are empty.
        /// </summary>
        void OnLevelUnloaded(object sender, EventArgs e)
        { 
            // Delayed deselectAll
            SelectionManager.Instance.DeselectAll(this, true);
            EntityRegistry.Instance.ClearObjects();

            ToolFramework.Instance.ServiceManagerInstance.OnLevelUnloaded(sender, e);
        }

        void OnModuleLoaded(object sender, EventArgs e)
        {
            ToolFramework.Instance.ServiceManagerInstance.OnModuleLoaded(sender, e);
        }

        void OnModuleUnloaded(object sender, EventArgs e)
        {
            ToolFramework.Instance.ServiceManagerInstance.OnModuleUnloaded(sender, e);
        }
        #endregion

        #region Setup

        /// <summary>
        /// Every service fetched here is used without a null check below, so each one has to be
        /// registered before Setup runs. Init ensures this.
        /// </summary>
        private Boolean Setup()
        {
            MenuBarService menuBar = null;

            if (Instance != null && Instance.ServiceManagerInstance != null) {
                menuBar = (MenuBarService)Instance.ServiceManagerInstance.GetService(typeof(MenuBarService));
            }

            InteractionModeService interactionMode = null;
            if (Instance != null && Instance.ServiceManagerInstance != null) {
                interactionMode = (InteractionModeService)Instance.ServiceManagerInstance.GetService(typeof(InteractionModeService));
            }

            TickService tickService = null;
            if (Instance != null && Instance.ServiceManagerInstance != null) {
                tickService = (TickService)Instance.ServiceManagerInstance.GetService(typeof(TickService));
            }
            
            OptionService optionService = null;
            if (Instance != null && Instance.ServiceManagerInstance != null) {
                optionService = (OptionService)Instance.ServiceManagerInstance.GetService(typeof(OptionService));
            }
            
            // Create needed menutabs
            menuBar.AddGenericMenuItems( new String[] { "File", "View", "Options", "Tools", "Level", "Modding" } );

            // Cleanup and exit
            ToolStripMenuItem item = new System.Windows.Forms.ToolStripMenuItem();
            item.Name = "Exit";
            item.Text = "Exit";
            // Alt+F4 is attached to the menu item and also shown beside its text.
            item.ShortcutKeys = System.Windows.Forms.Keys.F4 | System.Windows.Forms.Keys.Alt;
            item.ShowShortcutKeys = true;
            item.Click += new System.EventHandler(this.Exit);
            menuBar.AddSubMenuItem("File", item);

            // Save layout to disk
            ToolStripMenuItem saveLayout = new ToolStripMenuItem();
            saveLayout.Name = "SaveLayout";
            saveLayout.Text = "Save Layout";
            saveLayout.Click += new System.EventHandler(ServiceManagerInstance.SaveLayout);
            menuBar.AddSubMenuItem("Options", saveLayout);

            // Load layout
            ToolStripMenuItem loadLayout = new ToolStripMenuItem();
            loadLayout.Name = "LoadLayout";
            loadLayout.Text = "Load Layout";
            loadLayout.Click += new System.EventHandler(ServiceManagerInstance.LoadLayout);
            menuBar.AddSubMenuItem("Options", loadLayout);

            // setup tick callback
            System.Windows.Forms.Application.Idle += new System.EventHandler(tickService.Update);
            tickService.AddUpdateableObject(interactionMode);

            ToolBarService toolBar = null;
            if (Instance != null && Instance.ServiceManagerInstance != null) {
                toolBar = (ToolBarService)Instance.ServiceManagerInstance.GetService(typeof(ToolBarService));
            }

            // setup interaction mode
            interactionMode.RegisterGameInteractionMode(new GameInteractionMode(RenderForm), toolBar);     

            // load control scheme
            IControlScheme controlScheme = ControlScheme.Load("Controls.xml");
            ToolFramework.Instance.CurrentControlScheme = controlScheme;

            // load configuration
            Configuration config = Configuration.Load("Config.xml");
            ToolFramework.Instance.Configuration = config;
            optionService.Add(config);
            optionService.Add(controlScheme);

            
            // execute configuration dialog when key data is not set:
            InitSettings initSettings = new InitSettings(config);
            // The dialog opens only when the configuration fails InitSettings' check. Aborting it
            // makes Setup, and so Init, return false; any other result lets start-up go on.
            if (initSettings.IsValid() == false) {
                initSettings.ShowDialog();
                if (initSettings.DialogResult == DialogResult.Abort) {
                    return false;
                }
            }
            
           // Connect to perforce if settings are valid
            if (config.UseP4 == true) {
                P4Gateway.Instance.Enabled = true;
                P4Gateway.Instance.Connect();
            }

            return true;
        }

        /// <summary>
        /// Runs from File &gt; Exit. It cleans up file access and disconnects the Perforce gateway
        /// before closing the main form.
        /// </summary>
        private void Exit(Object sender, EventArgs e)
        {
            FileAccess.Instance.Cleanup();

            P4Gateway.Instance.Disconnect();
            MainForm.Close();
        }


        #endregion
    }

    /// <summary>
    /// Can only be placed on properties.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class UndoRedoAttribute : Attribute
    {
        private bool m_allowed;
        /// <summary>
        /// Leaves Allowed at its default of false.
        /// </summary>
        public UndoRedoAttribute()
        {
        }

        public UndoRedoAttribute(bool allowed)
        {
            Allowed = allowed;
        }

        public bool Allowed
        {
            get { return m_allowed; }
            set { m_allowed = value; }
        }
    }

    public class CommandEventArgs : EventArgs
    {
        /// <summary>
        /// These fields hold the lists passed to the constructor, not copies of them, so handlers
        /// see the live undo and redo lists.
        /// </summary>
        public LinkedList<Command> m_undoStack, m_redoStack;
        public CommandEventArgs(LinkedList<Command> undostack, LinkedList<Command> redostack)
        {
            m_undoStack = undostack;
            m_redoStack = redostack; 
        }
    }
}
