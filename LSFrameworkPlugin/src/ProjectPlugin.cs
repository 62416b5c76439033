/*
 * Editor plugin for creating, opening and importing projects and for opening save games through
 * the project browser. At startup, OpenRequest picks a request from a "project" command-line
 * argument or from the browser dialog and stores it in fields. HandleRequest later carries that
 * request out and clears it. The File menu items use OpenBrowser instead, which acts on the choice
 * at once. Both browser loops refresh the project manager and fill the browser with project types,
 * existing projects and the save games supplied by the ProjectPluginCallbackWrapper, then show it
 * again after settings. Creating and loading flush pending saves first and raise the project
 * events, and ImportProject copies a project's folders into the game data.
 */
using BelraLor;
using AlnoTix;
using System;
using System.Windows.Forms;
using System.IO;
using System.Collections.Generic;
using System.Windows.Controls;
using LSFrameworkPluginCSharp;

using Path = System.IO.Path;

namespace DortaLor
{
    public partial class ProjectPlugin : IPlugin, IBrowserInteractionInterface
    {
        public event EventHandler ProjectCreated;
        /// <summary>
        /// Raised by ImportProject with the full path of the copied project's editor mod folder.
        /// </summary>
        public event ProjectImportingHandler ProjectImported;
        public event EventHandler ProjectLoading;

        #region Members

        /// <summary>
        /// Created in Init; the access wrappers below check it for null, so they return null before
        /// Init has run.
        /// </summary>
        MProjectManager m_ProjectManager = null;
        bool m_EditorShown = false;
        /// <summary>
        /// Request state written by OpenRequest and consumed by HandleRequest. Each browser branch
        /// sets one flag and then breaks, so at most one flag is set at a time.
        /// </summary>
        bool m_CreateRequested = false;
        bool m_OpenRequested = false;
        bool m_OpenSaveGameRequested = false;
        string m_NameRequested = null;
        string m_TypeRequested = null;
        List<string> m_LoadModesRequested = null;
        List<string> m_TargetModesRequested = null;

        /// <summary>
        /// Supplies save games to the browser and carries out their deletion and loading.
        /// </summary>
        ProjectPluginCallbackWrapper m_SaveGamesWrapper = null;

        #endregion

        public ProjectPlugin(ProjectPluginCallbackWrapper saveGameWrapper)
            :
            base()
        {
            m_SaveGamesWrapper = saveGameWrapper;
        }

        /// <summary>
        /// Must run before OpenRequest or OpenBrowser, because both call m_ProjectManager directly
        /// and would throw a NullReferenceException while it is null.
        /// </summary>
        public override bool Init()
        {
            m_ProjectManager = new MProjectManager();
            m_EditorShown = false;
            m_CreateRequested = false;
            m_OpenRequested = false;
            m_NameRequested = null;
            m_TypeRequested = null;
            return true;
        }

        public override bool Start()
        {
            MenuBarService menuBar = ToolFramework.Instance.ServiceManagerInstance.GetService<MenuBarService>();
            // A separator and then the Open and New items are added to the File menu, in that
            // order.
            menuBar.InsertSeperator("File");

            ToolStripMenuItem open = new ToolStripMenuItem();
            open.Name = "Open project...";
            open.Text = "Open project...";
            open.ShortcutKeys = Keys.Shift | Keys.Control | Keys.O;
            open.ShowShortcutKeys = true;
            open.Click += OpenProject;
            menuBar.InsertSubMenuItem("File", open);

            ToolStripMenuItem newProject = new ToolStripMenuItem();
            newProject.Name = "New project...";
            newProject.Text = "New project...";
            newProject.ShortcutKeys = Keys.Shift | Keys.Control | Keys.N;
            newProject.ShowShortcutKeys = true;
            newProject.Click += NewProject;
            menuBar.InsertSubMenuItem("File", newProject);

            return true;
        }

        public override bool Stop()
        {
            return true;
        }

        public override void OnLevelUnloaded(object sender, EventArgs e)
        {
            //close animation dialog if it is showing a visual resource
            if (AnimationsDialog.GetInstance().GetVisualResource() != null)
            {
                // Unload runs before Close, so the visual resource is released before the dialog
                // goes away.
                AnimationsDialog.GetInstance().Unload();
                AnimationsDialog.GetInstance().Close();
            }
        }

        public override bool AutoSave(string autoSavePath, AutoSavePlugin autoSavePlugin)
        {
            return false;
        }

        public bool OpenRequest(bool showSettings)
        {
            m_CreateRequested = false;
            m_OpenRequested = false;
            m_OpenSaveGameRequested = false;
            m_NameRequested = null;
            m_TypeRequested = null;

            string projectPath = null;
            // The argument is removed whether or not it matches a project, so it is used at most
            // once; when no project matches, the browser is shown instead.
            if (ToolFramework.Instance.Arguments.TryGetValue("project", out projectPath))
            {
                ToolFramework.Instance.Arguments.Remove("project");
                MProjectManager pMan = m_ProjectManager;
                if (pMan != null)
                {
                    List<MProject> projs = pMan.GetAvailableProjects();
                    bool found = false;
                    foreach (MProject p in projs)
                    {
                        // string.Equals is an ordinal, case-sensitive comparison, so "Mod" and
                        // "mod" are different projects.
                        if (p.GetName().Equals(projectPath))
                        {
                            found = true;
                        }
                    }
                    if (found)
                    {
                        m_OpenRequested = true;
                        m_NameRequested = projectPath;
                        return true;
                    }
                }
            }

            // Only the settings branch loops back; every other outcome of the dialog either breaks
            // out or returns.
            while (true)
            {
                // The rescan runs on each pass, so projects deleted from the browser are gone when
                // it reopens after settings.
                m_ProjectManager.RefreshAvailableProjects();

                EditorBrowser browser = new EditorBrowser(EBrowserType.EBROWSER_PROJECTS, showSettings, String.Empty);
                Action<string> DeleteSaveGameCallback = DeleteSaveGame;
                browser.SetSaveGameDeleteHandler(DeleteSaveGameCallback);
                // Only with showSettings does the browser receive this plugin as its interaction
                // interface.
                if (showSettings)
                {
                    browser.InteractionInterface = this;
                }
                SetupProjectTypes(browser);
                SetupExistingProjects(browser);
                m_SaveGamesWrapper.SetupSaveGames(browser, false);

                browser.PostInitialize();
                browser.ShowDialog();

                if (browser.CreateRequested)
                {
                    m_CreateRequested = true;
                    m_NameRequested = browser.CreateName;
                    m_TypeRequested = browser.CreateTemplate;
                    m_LoadModesRequested = browser.ProjectLoadModes;
                    m_TargetModesRequested = browser.ProjectTargetModes;

                    break;
                }
                else if (browser.OpenRequested)
                {
                    m_OpenRequested = true;
                    m_NameRequested = browser.SelectedContentItem.ItemName;

                    break;
                }
                else if (browser.OpenSaveGameRequested)
                {
                    m_OpenSaveGameRequested = true;
                    m_NameRequested = browser.SelectedSaveGame.ItemName;

                    break;
                }
                else if (browser.SettingsRequested)
                {
                    TickService ServiceManagerInstance = ToolFramework.Instance.ServiceManagerInstance.GetService<TickService>();
                    // The tick service is stopped while the preferences are open and restarted
                    // after they close, then the browser is shown again.
                    ServiceManagerInstance.Stop();
                    OpenSettings();
                    ServiceManagerInstance.Start();
                }
                else
                {
                    // Closing the browser without a choice returns false, with the request fields
                    // already cleared at the top.
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Acts on the request stored by OpenRequest and then clears every request field, so a
        /// second call does nothing until OpenRequest runs again.
        /// </summary>
        public void HandleRequest()
        {
            if (m_CreateRequested)
            {
                CreateProject(m_NameRequested, m_TypeRequested, m_LoadModesRequested, m_TargetModesRequested);
            }
            else if (m_OpenRequested)
            {
                LoadProject(m_NameRequested, false);
            }
            else if (m_OpenSaveGameRequested)
            {
                LoadSaveGameProject(m_NameRequested);
            }

            m_CreateRequested = false;
            m_OpenRequested = false;
            m_OpenSaveGameRequested = false;
            m_NameRequested = null;
            m_TypeRequested = null;
            m_LoadModesRequested = null;
            m_TargetModesRequested = null;
        }

        public void OpenProject(Object sender, EventArgs e)
        {
            if (sender != null)
            {
                ToolStripMenuItem projItem = sender as ToolStripMenuItem;
                // Menu clicks act only when both the item and its parent menu are enabled; a null
                // sender, as in a direct call, skips this check.
                if (!projItem.Enabled || !projItem.OwnerItem.Enabled)
                    return;
            }
            OpenBrowser(EditorBrowser.EBrowserTabType.EBROWSER_LOAD);
        }

        public void NewProject(Object sender, EventArgs e)
        {
            if (sender != null)
            {
                ToolStripMenuItem projItem = sender as ToolStripMenuItem;
                if (!projItem.Enabled || !projItem.OwnerItem.Enabled)
                    return;
            }
            OpenBrowser(EditorBrowser.EBrowserTabType.EBROWSER_CREATE);
        }

        public void DeleteSaveGame(string saveGame)
        {
            m_SaveGamesWrapper.DeleteSaveGame(saveGame);
        }

        #region Signals

        #region ProjectCreated Signal

        /// <summary>
        /// With no subscribers the event is null and nothing happens.
        /// </summary>
        protected void raise_ProjectCreated(object sender, System.EventArgs e)
        {
            if (ProjectCreated != null)
            {
                ProjectCreated(sender, e);
            }
        }

        #endregion

        #region ProjectImported Signal

        protected void raise_ProjectImported(object sender, ProjectImportedEventArgs e)
        {
            if (ProjectImported != null)
            {
                ProjectImported(sender, e);
            }
        }

        #endregion

        #region ProjectLoading Signal

        protected void raise_ProjectLoading(object sender, System.EventArgs e)
        {
            if (ProjectLoading != null)
            {
                ProjectLoading(sender, e);
            }
        }

        #endregion

        #endregion

        #region Project access

        public MProject GetActiveProject()
        {
            MProject proj = null;
            // Returns null before Init, since no manager exists yet.
            MProjectManager pMan = m_ProjectManager;
            if (pMan != null)
            {
                proj = pMan.GetActiveProject();
            }
            return proj;
        }

        public List<MProject> GetAvailableProjects()
        {
            List<MProject> projs = null;
            MProjectManager pMan = m_ProjectManager;
            if (pMan != null)
            {
                projs = pMan.GetAvailableProjects();
            }
            return projs;
        }

        public MProject GetAvailableProjectWithName(string name)
        {
            MProject proj = null;
            MProjectManager pMan = m_ProjectManager;
            if (pMan != null)
            {
                proj = pMan.GetAvailableProjectWithName(name);
            }
            return proj;
        }

        public MProject GetAvailableProjectWithGUID(string guid)
        {
            MProject proj = null;
            MProjectManager pMan = m_ProjectManager;
            if (pMan != null)
            {
                proj = pMan.GetAvailableProjectWithGUID(guid);
            }
            return proj;
        }

        public MProject GetAvailableProjectWithModule(string guid)
        {
            MProject proj = null;
            MProjectManager pMan = m_ProjectManager;
            if (pMan != null)
            {
                proj = pMan.GetAvailableProjectWithModule(guid);
            }
            return proj;
        }

        #endregion

        #region Level File Management

        public virtual bool RenameLevel(string oldLevelName, string newLevelName)
        {
            return false;
        }

        public virtual bool DeleteLevel(string levelName)
        {
            return false;
        }

        #endregion

        #region ProjectImporting

        public virtual bool ImportProject(string projectName, string dataFolderRootPath)
        {
            // An empty name or path shows a message and returns false without asking for
            // confirmation.
            if (String.IsNullOrEmpty(projectName) || String.IsNullOrEmpty(dataFolderRootPath))
            {
                MessageBox.Show("The project name and/or path was empty.");
            }
            else if (MessageBox.Show("Are you sure you want to import project: " + projectName + "?", "Import Project", MessageBoxButtons.OKCancel) == DialogResult.OK)
            {
                // Starts with an empty name; a successful ImportProject sets the name to the
                // project's name.
                ProjectObject project = new ProjectObject("");
                string projectEditorModFolderPath = null;
                if (project.ImportProject(projectName, dataFolderRootPath, ref projectEditorModFolderPath))
                {
                    // The event carries GameDataPath joined with "Editor", "Mods" and the returned
                    // folder name, so project "P" gives GameDataPath\Editor\Mods\P.
                    ProjectImportedEventArgs eventArgs = new ProjectImportedEventArgs(BelraLor.Path.Combine(ToolFramework.Instance.GameDataPath, "Editor", "Mods", projectEditorModFolderPath));
                    raise_ProjectImported(this, eventArgs);
                    return true;
                }
            }
            return false;
        }

        #endregion

        #region Project Handling

        /// <summary>
        /// Has the engine make the module of a new project, then loads it.
        /// </summary>
        private unsafe void CreateProject(string name, string type, List<string> loadModes, List<string> targetModes)
        {
            if (String.IsNullOrEmpty(name))
                return;

            // Checks against the manager's current lists, which rescan only if they are empty.
            if (m_ProjectManager.GetAvailableProjectWithName(name) != null)
            {
                MessageBox.Show("A project named " + name + " already exists.");
                return;
            }
            // Pending edits are saved or dropped first: a Cancel makes no project.
            if (!FlushSaveTasks())
                return;

            // The new module gets a freshly generated GUID, and a null type is passed on as an
            // empty string.
            ls.Module* module = ls.Globals.ModuleManager_CreateModule(FrameworkPlugin.ModManager, name, type ?? String.Empty, Guid.NewGuid().ToString());
            if (module == null)
            {
                MessageBox.Show("The project " + name + " could not be created.");
                return;
            }

            // The rescan is needed so that LoadProject below can find the new module by name.
            m_ProjectManager.RefreshAvailableProjects();
            raise_ProjectCreated(this, EventArgs.Empty);
            LoadProject(name, true);
        }

        /// <summary>
        /// Pending edits are saved or dropped before the project changes, as switching modules
        /// does; false when the save prompt is cancelled.
        /// </summary>
        private static bool FlushSaveTasks()
        {
            SaveService saveService = ToolFramework.Instance.ServiceManagerInstance.GetService<SaveService>();
            // A missing save service counts as success, so the project change goes ahead.
            return saveService == null || saveService.FlushSaveTasks();
        }

        /// <summary>
        /// Makes the named project the active one and loads its module.
        /// </summary>
        private void LoadProject(string name, bool created)
        {
            MProject project = m_ProjectManager.GetAvailableProjectWithName(name);
            if (project == null)
            {
                MessageBox.Show("The project " + name + " could not be found.");
                return;
            }

            if (!FlushSaveTasks())
                return;
            // ProjectLoading fires before the active project changes and before the module load
            // starts.
            raise_ProjectLoading(this, EventArgs.Empty);
            m_ProjectManager.SetActiveProject(project);
            // The module is loaded by its GUID string, which MProject.GetModule returns.
            ToolFramework.Instance.Game.LoadModule(project.GetModule());
        }

        private void LoadSaveGameProject(string saveGame)
        {
            // Raises ProjectLoading and hands the load to the save-game wrapper without changing
            // the active project.
            raise_ProjectLoading(this, EventArgs.Empty);
            m_SaveGamesWrapper.LoadSaveGame(saveGame);
        }

        /// <summary>
        /// Shows the editor's preferences, through the option service that owns them, until they
        /// are closed.
        /// </summary>
        private void OpenSettings()
        {
            OptionService options = ToolFramework.Instance.ServiceManagerInstance.GetService<OptionService>();
            if (options != null)
            {
                options.OpenPreferences(true);
            }
        }

        #endregion

        #region Browser Setup Methods

        private void OpenBrowser(EditorBrowser.EBrowserTabType tab)
        {
            // Unlike OpenRequest, this browser always offers settings, and it carries out the
            // choice immediately.
            while (true)
            {
                m_ProjectManager.RefreshAvailableProjects();

                EditorBrowser browser = new EditorBrowser(EBrowserType.EBROWSER_PROJECTS, true, String.Empty);
                browser.InteractionInterface = this;
                Action<string> DeleteSaveGameCallback = DeleteSaveGame;
                browser.SetSaveGameDeleteHandler(DeleteSaveGameCallback);
                SetupProjectTypes(browser);
                SetupExistingProjects(browser);
                m_SaveGamesWrapper.SetupSaveGames(browser, false);

                browser.PostInitialize();

                // The starting tab is set after PostInitialize, so it decides which tab the dialog
                // opens on.
                browser.SetSelectedBrowserTab(tab);
                browser.ShowDialog();

                if (browser.CreateRequested)
                {
                    CreateProject(browser.CreateName, browser.CreateTemplate, browser.ProjectLoadModes, browser.ProjectTargetModes);
                    break;
                }
                else if (browser.OpenRequested)
                {
                    // An open request with no selected item closes the browser without loading
                    // anything.
                    if (browser.SelectedContentItem != null)
                    {
                        LoadProject(browser.SelectedContentItem.ItemName, false);
                    }
                    break;
                }
                else if (browser.OpenSaveGameRequested)
                {
                    LoadSaveGameProject(browser.SelectedSaveGame.ItemName);
                    break;
                }
                else if (browser.SettingsRequested)
                {
                    TickService ServiceManagerInstance = ToolFramework.Instance.ServiceManagerInstance.GetService<TickService>();
                    ServiceManagerInstance.Stop();
                    OpenSettings();
                    ServiceManagerInstance.Start();
                }
                else
                {
                    break;
                }
            }
        }

        private void SetupProjectTypes(EditorBrowser browser)
        {
            List<String> frameworkTypes = new List<String>();
            List<String> singleplayerTypes = new List<String>();
            List<String> multiplayerTypes = new List<String>();
            List<String> uncategorizedTypes = new List<String>();

            // Sets the pak stream reader type process-wide each time a browser is prepared, while
            // the four create categories are passed empty.
            IPakFileStream.PakFileStreamType = typeof(MPakFileStreamReader);

            browser.SetCreateItems(frameworkTypes, singleplayerTypes, multiplayerTypes, uncategorizedTypes);
        }

        private unsafe void SetupExistingProjects(EditorBrowser browser)
        {
            EditorBrowserContentItem existingProject;
            foreach (MProject proj in m_ProjectManager.GetAvailableProjects())
            {
                existingProject = new EditorBrowserContentItem(browser.RootFolder);
                unsafe
                {
                    existingProject.ItemName = proj.GetName();
                    existingProject.ItemPath = proj.GetPath();
                    existingProject.ProjectType = proj.GetProjectType();

                    // IsStandardProject is set only when the mod manager finds the module by its
                    // GUID; otherwise it keeps the item's default.
                    MModule module = FrameworkPlugin.MModManager.GetAvailableModWithGUID(proj.GetModule());
                    if (module != null)
                    {
                        existingProject.IsStandardProject = ModuleInterop.IsStandard(module.GetModule());
                    }
                }
                
                // The comparisons are exact string matches; any other type keeps the item's
                // default content type.
                if (existingProject.ProjectType == "Add-on")
                {
                    existingProject.ContentItemType = EContentItemType.EBROWSER_CONTENT_ITEM_ADDON;
                }
                else if (existingProject.ProjectType == "Adventure")
                {
                    existingProject.ContentItemType = EContentItemType.EBROWSER_CONTENT_ITEM_ADVENTURE;
                }
                // For a project path ending in "Mods\\X", this checks "Mods\\X/thumbnail.png" and
                // uses it only if the file exists.
                String thumbnail = proj.GetPath() + "/thumbnail.png";
                if (BelraLor.IO.File.Exists(thumbnail))
                {
                    existingProject.ThumbnailPath = thumbnail;
                }

                // Projects can be deleted from the browser but not renamed.
                existingProject.CanRename = false;
                existingProject.CanDelete = true;
            }
        }

        #endregion

    }

    /// <summary>
    /// Signature of ProjectImported; the args carry the imported project's editor mod folder.
    /// </summary>
    public delegate void ProjectImportingHandler(object sender, ProjectImportedEventArgs e);

    /// <summary>
    /// What the game plugin adds to the project browser: its save games.
    /// </summary>
    public class ProjectPluginCallbackWrapper
    {
        /// <summary>
        /// Adds the save games to the browser; the base has none.
        /// </summary>
        public virtual void SetupSaveGames(EditorBrowser browser, bool showAll)
        {
        }

        /// <summary>
        /// Called through DeleteSaveGame when the browser deletes a save game; the base class does
        /// nothing.
        /// </summary>
        public virtual void DeleteSaveGame(string saveGame)
        {
        }

        /// <summary>
        /// Called by LoadSaveGameProject after ProjectLoading is raised; the base class does
        /// nothing.
        /// </summary>
        public virtual void LoadSaveGame(string saveGame)
        {
        }
    }

    /// <summary>
    /// A project handed in as a folder: its game data and its editor data are copied into the
    /// data folder.
    /// </summary>
    public class ProjectObject
    {
        /// <summary>
        /// Set by the constructor and replaced with the project name after a successful import.
        /// </summary>
        private string m_Name;

        public ProjectObject(string name)
        {
            m_Name = name;
        }

        /// <summary>
        /// Copies "Mods", "Public" and "Editor/Mods" of the project out of the root path; the
        /// editor mod folder name is handed back. False when the root holds no such project.
        /// </summary>
        public bool ImportProject(string projectName, string dataFolderRootPath, ref string projectEditorModFolderPath)
        {
            string gameData = ToolFramework.Instance.GameDataPath;
            // For root R and project P, R\Mods\P, R\Public\P and R\Editor\Mods\P are each copied,
            // if present, to the same relative path under the game data folder.
            string[] folders = { "Mods", "Public", Path.Combine("Editor", "Mods") };
            bool found = false;
            foreach (string folder in folders)
            {
                string source = Path.Combine(dataFolderRootPath, folder, projectName);
                if (Directory.Exists(source))
                {
                    CopyFolder(source, Path.Combine(gameData, folder, projectName));
                    // Any one existing folder is enough for the import to count as found.
                    found = true;
                }
            }
            if (found)
            {
                m_Name = projectName;
                // The returned editor folder name is always the project name, even when only Mods
                // or Public existed.
                projectEditorModFolderPath = projectName;
            }
            return found;
        }

        private static void CopyFolder(string from, string to)
        {
            // Recursive copy: target folders are created as needed and same-named files are
            // overwritten, while files that exist only in the target stay.
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from))
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)), true);
            foreach (string dir in Directory.GetDirectories(from))
                CopyFolder(dir, Path.Combine(to, Path.GetFileName(dir)));
        }
    }

    /// <summary> 
    /// returns the content browser root for filepath changes after import 
    /// </summary>
    public class ProjectImportedEventArgs : EventArgs
    {
        /// <summary>
        /// Holds the full path built in ImportProject, not just the folder name.
        /// </summary>
        private string EditorModFolder;

        public string ProjectEditorModFolder
        {
            get { return EditorModFolder; }
            set { EditorModFolder = value; }
        }

        public ProjectImportedEventArgs(String path)
        {
            this.ProjectEditorModFolder = path;
        }
    }

}
