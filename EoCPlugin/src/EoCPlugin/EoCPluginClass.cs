using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using AlnoTix;

namespace EoCPlugin
{
    /// <summary>
    /// The game plugin's hub. It is the game side of the editor (ToolFramework.Instance.Game,
    /// registered when it is made, so it must be created before the IEoCPlugin plugins): it drives
    /// the engine's module, session and level loading and raises the game's events, and it hands
    /// the story and dialog editors their game components.
    /// </summary>
    public partial class EoCPluginClass : IPlugin, IGame
    {
        private IntPtr m_WindowHandle;
        private Point m_WindowDimension;
        private Point m_MainWindowDimension;
        private int m_LoadingCount;
        private bool m_Running;
        private bool m_Paused;
        private string m_CurrentModule;
        private string m_CurrentLevel;
        private string m_LoadedSaveGame;
        private Camera m_MainCamera;

        public EoCPluginClass()
        {
            CanLoadLevel = true;
            ToolFramework.Instance.RegisterGame(this);
        }

        #region Game events

        public event EventHandler AppStopped;
        public event EventHandler GameStarted;
        public event EventHandler GameExits;
        public event EventHandler GamePaused;
        public event EventHandler GameResumed;
        public event EventHandler ClientGamePaused;
        public event EventHandler ClientGameResumed;
        public event EventHandler SessionLoaded;
        public event EventHandler SessionUnloaded;
        public event EventHandler LevelLoaded;
        public event EventHandler LevelStarted;
        public event EventHandler LevelTemplateLoaded;
        public event EventHandler LevelUnloaded;
        public event EventHandler ModuleLoaded;
        public event EventHandler ModuleUnloaded;
        public event EventHandler EndFrame;

        /// <summary>
        /// Raised when the game server has no work left after a module finished loading;
        /// unattended builds start their work here.
        /// </summary>
        public event EventHandler ServerIdle;

        /// <summary>
        /// Raised when a stats object is to be shown in the stats editor.
        /// </summary>
        public event EventHandler<OpenStatsObjectInEditorEventArgs> OpenStatsObjectInEditor;

        #endregion

        #region Settings the start sets

        /// <summary>
        /// False blocks level loading (unattended builds load their levels themselves).
        /// </summary>
        public bool CanLoadLevel { get; set; }

        /// <summary>
        /// True while an unattended build runs: messages go to the build log.
        /// </summary>
        public bool UseBuildLogger { get; set; }

        #endregion

        #region IPlugin

        /// <summary>
        /// Joins the hub's keyword editor, with the game's keyword sources, to the plugins.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Init()
        {
            KeywordPlugin.KeywordPluginClass keywordPlugin = new KeywordPlugin.KeywordPluginClass();
            keywordPlugin.SetKeywordManager(new MKeywordManager());
            ToolFramework.Instance.ServiceManagerInstance.GetService<PluginService>()?.AddPlugin(keywordPlugin);
            return true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Stop()
        {
            return true;
        }

        #endregion

        #region IGame

        public void SetWindowHandle(IntPtr windowHandle)
        {
            m_WindowHandle = windowHandle;
            m_WindowDimension = GetClientSize(windowHandle);
            m_MainWindowDimension = m_WindowDimension;
        }

        public void Resize(IntPtr windowHandle)
        {
            Point size = GetClientSize(windowHandle);
            if (windowHandle == m_WindowHandle)
                m_WindowDimension = size;
            else
                m_MainWindowDimension = size;
        }

        private static Point GetClientSize(IntPtr windowHandle)
        {
            Control control = windowHandle != IntPtr.Zero ? Control.FromHandle(windowHandle) : null;
            return control != null ? new Point(control.ClientSize.Width, control.ClientSize.Height) : Point.Empty;
        }

        /// <summary>
        /// Starts the plugin and with it the game (IPlugin.Start and IGame.Start are one method).
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Start()
        {
            if (!m_Running)
            {
                m_Running = true;
                AddSpeakerManagerMenu();
                NotifyGameStarted();
            }
            return true;
        }

        public void Exit()
        {
            if (m_Running)
            {
                if (m_CurrentLevel != null)
                    NotifyLevelUnload();
                if (m_CurrentModule != null)
                {
                    NotifySessionUnloaded();
                    NotifyModuleUnloaded();
                }
                m_Running = false;
                Raise(GameExits);
            }
            // The app reports that it stopped on a later turn of the main loop, after the caller
            // (the window's close handshake) has returned.
            ToolFramework.Instance.InvokeMainThread(() => Raise(AppStopped));
        }

        public void StartLoading([MarshalAs(UnmanagedType.U1)] bool claimWorkerTicket)
        {
            ++m_LoadingCount;
        }

        public void StopLoading([MarshalAs(UnmanagedType.U1)] bool claimWorkerTicket)
        {
            if (m_LoadingCount > 0)
                --m_LoadingCount;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsLoading()
        {
            return m_LoadingCount > 0;
        }

        public void PauseGame()
        {
            if (!m_Paused)
            {
                m_Paused = true;
                NotifyGamePaused();
            }
        }

        public void ResumeGame()
        {
            if (m_Paused)
            {
                m_Paused = false;
                NotifyGameUnpaused();
            }
        }

        /// <summary>
        /// Has the engine load a module (a mod, by its GUID) and starts its session at the startup
        /// level of its settings, if it has one; the level loaded before is unloaded first. A
        /// module the engine does not have is refused.
        /// </summary>
        public unsafe void LoadModule(string module)
        {
            if (DortaLor.FrameworkPlugin.MModManager == null || DortaLor.FrameworkPlugin.MModManager.GetAvailableModWithGUID(module) == null)
            {
                ToolFramework.Instance.MessageService.PostErrorMessage("The module " + module + " could not be found.");
                return;
            }
            if (m_CurrentLevel != null)
                NotifyLevelUnload();
            if (m_CurrentModule != null)
            {
                NotifySessionUnloaded();
                NotifyModuleUnloaded();
            }
            ls.Globals.LoadModule(DortaLor.FrameworkPlugin.ModManager, module);
            m_CurrentModule = module;
            NotifyModuleLoaded();
            NotifySessionLoaded();
            if (ModBackend.Instance.LoadCurrentModSettings())
                LoadLevel(ModBackend.Instance.ActiveSettings.StartupLevel);
            Raise(ServerIdle);
        }

        /// <summary>
        /// Loads a level of the current module; refused while CanLoadLevel is false or no module
        /// is loaded.
        /// </summary>
        public bool LoadLevel(string levelName)
        {
            if (!CanLoadLevel || m_CurrentModule == null || string.IsNullOrEmpty(levelName))
                return false;
            return ChangeLevel(levelName);
        }

        /// <summary>
        /// Loads a level whatever CanLoadLevel says (unattended builds).
        /// </summary>
        public bool ChangeLevel(string levelName)
        {
            if (m_CurrentLevel != null)
                NotifyLevelUnload();
            StartLoading(false);
            m_CurrentLevel = levelName;
            NotifyLevelLoaded();
            StopLoading(false);
            Raise(LevelStarted);
            PauseClientAtNextFrame();
            return true;
        }

        public void UnloadLevel()
        {
            if (m_CurrentLevel != null)
                NotifyLevelUnload();
        }

        /// <summary>
        /// Restores a saved session: the save game's module session starts over.
        /// </summary>
        public void LoadSaveGame(string saveGame)
        {
            m_LoadedSaveGame = saveGame;
            if (m_CurrentModule != null)
            {
                NotifySessionUnloaded();
                NotifySessionLoaded();
            }
        }

        public string LoadedSaveGame
        {
            get { return m_LoadedSaveGame; }
        }

        public string CurrentModule
        {
            get { return m_CurrentModule; }
        }

        public void LostFocus()
        {
        }

        public void ActivateFocus()
        {
        }

        public void OnEntityDeleted(ValueType uuid)
        {
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool PreDeleteEntity(ValueType uuid)
        {
            return true;
        }

        /// <summary>
        /// The camera the level is edited through: the main camera.
        /// </summary>
        public Camera CurrentCamera
        {
            get { return MainCamera; }
        }

        /// <summary>
        /// The engine's main camera (its camera controller "MainCamera"), made on first use.
        /// </summary>
        public unsafe Camera MainCamera
        {
            get
            {
                if (m_MainCamera == null)
                {
                    ls.FixedString id = new ls.FixedString();
                    id.Set("MainCamera");
                    m_MainCamera = new DortaLor.Camera(&id);
                }
                return m_MainCamera;
            }
        }

        public string CurrentLevel
        {
            get { return m_CurrentLevel; }
        }

        public Point MainWindowDimension
        {
            get { return m_MainWindowDimension; }
        }

        public Point WindowDimension
        {
            get { return m_WindowDimension; }
        }

        /// <summary>
        /// A path of the base game's data is redirected to the active mod's copy when the mod has
        /// one.
        /// </summary>
        public void VerifyAndUpdatePathForMod(ref string path)
        {
            DortaLor.MModule mod = DortaLor.FrameworkPlugin.MModManager != null ? DortaLor.FrameworkPlugin.MModManager.ActiveMod : null;
            if (mod == null || string.IsNullOrEmpty(path) || string.IsNullOrEmpty(mod.Folder))
                return;
            string marker = LevelObject.s_ModIntermediatePath;
            int index = path.IndexOf(marker, StringComparison.OrdinalIgnoreCase);
            if (index < 0)
                return;
            int end = path.IndexOf('\\', index + marker.Length);
            if (end < 0)
                return;
            string modPath = path.Substring(0, index + marker.Length) + mod.Folder + path.Substring(end);
            if (System.IO.File.Exists(modPath))
                path = modPath;
        }

        #endregion

        #region Engine notifications

        public void NotifyGameStarted()
        {
            Raise(GameStarted);
        }

        public void NotifyModuleLoaded()
        {
            Raise(ModuleLoaded);
        }

        public void NotifySessionLoaded()
        {
            Raise(SessionLoaded);
        }

        public void NotifyModuleUnloaded()
        {
            Raise(ModuleUnloaded);
            m_CurrentModule = null;
        }

        public void NotifySessionUnloaded()
        {
            Raise(SessionUnloaded);
        }

        public void NotifyLevelUnload()
        {
            Raise(LevelUnloaded);
            m_CurrentLevel = null;
        }

        public void NotifyLevelLoaded()
        {
            Raise(LevelLoaded);
        }

        public void NotifyGamePaused()
        {
            Raise(GamePaused);
            Raise(ClientGamePaused);
        }

        public void NotifyGameUnpaused()
        {
            Raise(ClientGameResumed);
            Raise(GameResumed);
        }

        public void NotifyEndFrame()
        {
            Raise(EndFrame);
        }

        private void Raise(EventHandler handler)
        {
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        #endregion

        #region Stats and story

        /// <summary>
        /// Asks the stats editor to show a stats object.
        /// </summary>
        public void OpenStatsObject(MStatsObject statsObject)
        {
            EventHandler<OpenStatsObjectInEditorEventArgs> handler = OpenStatsObjectInEditor;
            if (handler != null)
                handler(this, new OpenStatsObjectInEditorEventArgs(statsObject));
        }

        /// <summary>
        /// Makes the game read its stats files again after the stats editor saved them; the
        /// stand-in engine keeps no stats, so StatsReloaded is all that happens here.
        /// </summary>
        public void ReloadStats()
        {
            Raise(StatsReloaded);
        }

        public event EventHandler StatsReloaded;

        public static StoryPlugin.IOsirisManager GetOsirisManager()
        {
            return MOsirisManager.Instance;
        }

        public static StoryPlugin.IAutoCompleteSupplier GetAutoCompleteSupplier()
        {
            return MOsirisManager.Instance;
        }

        #endregion
    }
}
