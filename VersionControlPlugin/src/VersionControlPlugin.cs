/*
 * Connects the editor to a version control backend through a pool of backend connections, a cache
 * of per-file information keyed by path, and a queue of delegates that only run inside Update.
 * Synchronous file operations (add, edit, move, revert, delete, sync) take a backend from the
 * pool, call it, return it, post a timing message and then patch the cache. Asynchronous
 * operations run TryExecute on a task-pool thread and queue their completion for the next Update;
 * a finished status refresh raises StatusRefreshedEvent, whose own handler re-derives every
 * entity's status and rights from the cache. Reset, called from Init, must have run before any
 * backend is allocated, because AllocVersionControl clones the first created backend. Start
 * registers the tick that drives Update; without it, queued completions never run.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;

using Drawing = System.Drawing;

using EditorFramework.FrameworkClass;
using EditorFramework.MVVM.ViewModels;

using BelraLor;
using BelraLor.Commands;
using BelraLor.Controls;
using BelraLor.VersionControl;

using AlnoTix;


using UiLibrary;

using VCPlugin.Operations.Helpers;
using VCPlugin.Panel;
using VCPlugin.Panel.Presentation;

namespace VCPlugin
{
    /// <summary>
    /// One instance owns the backend pool, the file-information cache and the queue of delegates
    /// run on the tick, and serves both the plugin lifecycle and the version control requests of
    /// the editor.
    /// </summary>
    public class VersionControlPlugin : IPlugin, IVersionControlPlugin, IUpdateable, IDisposable
    {
        /// <summary>
        /// Tuning values for the connection retry loop and for the length of the read-only file
        /// lists shown in prompts.
        /// </summary>
        private static class Constants
        {
            /// <summary>
            /// Pause after each failed Initialize in AllocVersionControl; with RetryCount at 10, a
            /// backend that never connects blocks the calling thread for about 10 × 1000 ms = 10
            /// seconds before the fallback.
            /// </summary>
            public const int RetryTimeoutMs = 1000;
            public const int RetryCount = 10;

            /// <summary>
            /// Soft cap in characters: a path is appended while the list is still shorter than 256,
            /// so the last path can push it past the cap; the list is then cut to 256 characters
            /// and "..." is added.
            /// </summary>
            public const int MaxFileListLength = 256;
        }

        #region Delegates

        /// <summary>
        /// Work run against a backend allocated for it by TryExecute; under ExecuteAsync it runs on
        /// a task-pool thread.
        /// </summary>
        public delegate void ExecuteAsyncDelegate(IVersionControl versionControl);
        /// <summary>
        /// Completion step, given null on success or the final VersionControlException; under
        /// ExecuteAsync it runs from Update.
        /// </summary>
        public delegate void ExecuteSyncDelegate(VersionControlException exception);
        /// <summary>
        /// Work queued from any thread and run in order by Update.
        /// </summary>
        private delegate void UIThreadDelegate();

        #endregion Delegates

        #region Version Control events

        /// <summary>
        /// Raised by a successful RefreshStatus completion after the cache has been updated; Init
        /// subscribes VersionControlPlugin_OnRefreshStatus to it.
        /// </summary>
        public event EventHandler<StatusRefreshedEventArgs> StatusRefreshedEvent;
        /// <summary>
        /// Raised only through ThrowEditableObjectsStatusRefreshedEvent.
        /// </summary>
        public event EventHandler<EditableObjectsStatusRefreshedEventArgs> ObjectsStatusRefreshedEvent;
        /// <summary>
        /// Raised only through ThrowEntityCheckedOutEvent.
        /// </summary>
        public event EventHandler<EntityCheckedOutEventArgs> EntityCheckedOutEvent;

        #endregion Version Control events

        #region Properties

        /// <summary>
        /// Created in the constructor with this plugin. It supplies the active changelist id for
        /// add, edit, move and delete, and TryExecute switches it to the editor changelist on a
        /// changelist error.
        /// </summary>
        public ChangelistManager CLManager { get; }

        /// <summary>
        /// Read from the framework on every access and passed as the root for opened-file queries.
        /// </summary>
        private Path GameDataPath => ToolFramework.Instance.GameDataPath;

        /// <summary>
        /// When true, a status refresh does not query version control for files that exist and are
        /// read-only on disk; those files only get minimal information, which is not cached.
        /// </summary>
        public bool MinimalChecks { get; set; }

        public bool DisplayExtraInfo { get; set; }

        /// <summary>
        /// Every status read in this class goes through this cache, so a path never cached reports
        /// FileStatus.Unknown. Callers get the stored FileInfo object itself, and add, move and
        /// edit change those objects in place. Entries are removed on delete and when an added file
        /// is reverted.
        /// </summary>
        private Dictionary<Path, FileInfo> m_CacheFileInfo = new Dictionary<Path, FileInfo>();

        #endregion Properties

        #region Variables

        /// <summary>
        /// Progress task and subtask ids: IncreaseBusyCount adds them and DecreaseBusyCount looks
        /// them up again by the same strings.
        /// </summary>
        private const string c_VersoningTaskId = "VersionControlTask";
        private const string c_VersoningSubTaskId = "VersionControlSubtask";

        /// <summary>
        /// Contains version control backends, not yet reserved for use by concurrent operations.
        /// </summary>
        private List<IVersionControl> m_VersionControlPool = new List<IVersionControl>();

        /// <summary>
        /// Contains all created version control backends.
        /// </summary>
        private List<IVersionControl> m_AllVersionControl = new List<IVersionControl>();

        /// <summary>
        /// Concurrent so that worker threads and backend callbacks can enqueue while Update drains
        /// it.
        /// </summary>
        private ConcurrentQueue<UIThreadDelegate> m_UiThreadDelegates = new ConcurrentQueue<UIThreadDelegate>();
        /// <summary>
        /// Per-tick snapshot of the queue, cleared and refilled at the start of each Update.
        /// </summary>
        private List<UIThreadDelegate> m_ExecutingUiThreadDelegates = new List<UIThreadDelegate>();

        /// <summary>
        /// Stored untyped, so the plugin's own type does not name the WPF panel; only the code that
        /// touches the panel does.
        /// </summary>
        private VCPlugin.Panel.Presentation.VersionControlPanel m_VersionControlPanel
        {
            get { return (VCPlugin.Panel.Presentation.VersionControlPanel)m_VersionControlPanelObject; }
            set { m_VersionControlPanelObject = value; }
        }
        /// <summary>
        /// Backing field of m_VersionControlPanel; null until RegisterPanel or ShowPanel creates
        /// the panel, and again after OnGameExits.
        /// </summary>
        private object m_VersionControlPanelObject;
        /// <summary>
        /// Created only when the build is not external.
        /// </summary>
        private ToolStripMenuItem m_RefreshMenuItem;

        /// <summary>
        /// Extensions are stored lowercase with their leading dot, so they match the lowercased
        /// extension IsBinaryFile compares.
        /// </summary>
        private List<string> m_BinaryExtensions = new List<string>();

        /// <summary>
        /// Copied from the newest backend in Reset; when false, the busy count and the progress
        /// task are never touched.
        /// </summary>
        private bool m_ShowProgress = true;
        /// <summary>
        /// Number of asynchronous operations in flight; both changes run as queued delegates inside
        /// Update.
        /// </summary>
        private int m_BusyRefCount = 0;

        #endregion Variables

        #region Constructors

        public VersionControlPlugin()
        {
            // The changelist manager gets this plugin, so it can call back into it.
            CLManager = new ChangelistManager(this);
        }

        #endregion Constructors

        #region IPlugin implementation

        /// <summary>
        /// Subscribes the plugin's own status handler, builds the first backend, fills the
        /// binary-extension list and reads the two configuration flags. Each call appends the
        /// extensions again.
        /// </summary>
        public override bool Init()
        {
            // Subscribed before any refresh can start, so the first status refresh already updates
            // entity status and rights.
            StatusRefreshedEvent += VersionControlPlugin_OnRefreshStatus;

            // Reset builds the backend that every later allocation clones.
            Reset();

            // Files with these extensions are added and moved as binary, all others as regular
            // files.
            m_BinaryExtensions.Add(".data");
            m_BinaryExtensions.Add(".bullet");
            m_BinaryExtensions.Add(".bin");
            m_BinaryExtensions.Add(".bshd");
            m_BinaryExtensions.Add(".lsb");
            m_BinaryExtensions.Add(".dat");
            m_BinaryExtensions.Add(".dds");
            m_BinaryExtensions.Add(".template");
            m_BinaryExtensions.Add(".osi");
            m_BinaryExtensions.Add(".osb");
            m_BinaryExtensions.Add(".patch");
            m_BinaryExtensions.Add(".fxb");
            m_BinaryExtensions.Add(".lsf");
            m_BinaryExtensions.Add(".lsfx");
            m_BinaryExtensions.Add(".png");
            m_BinaryExtensions.Add(".jpg");

            // Read only here; a later configuration change has no effect until the property is set
            // again.
            MinimalChecks = ToolFramework.Instance.Configuration.UseMinimalChecks;
            DisplayExtraInfo = ToolFramework.Instance.Configuration.DisplayExtraInfo;

            return true;
        }

        /// <summary>
        /// Builds a new backend, disposes and drops every existing one, then starts asynchronous
        /// initialization. The new backend becomes both the only pool entry and entry 0 of
        /// m_AllVersionControl. AllocVersionControl also calls this after ten failed connection
        /// attempts.
        /// </summary>
        public void Reset()
        {
            IVersionControl versionControl = ToolFramework.Instance.BuildVersionControl();
            // The progress flag follows the newest backend.
            m_ShowProgress = versionControl.ShowProgress;

            // Locked because AllocVersionControl reads entry 0 and adds clones from other threads.
            lock (m_AllVersionControl)
            {
                foreach (var vc in m_AllVersionControl)
                {
                    vc.Dispose();
                }

                m_AllVersionControl.Clear();
            }
            m_VersionControlPool.Clear();

            // The completion only queues its work, so the changelist activation and the panel
            // refresh run inside Update rather than on whatever thread finishes the
            // initialization.
            versionControl.InitializeAsync(() =>
            {
                // External builds register no panel in Start, so there is no panel to refresh
                // here.
                if (!FileAccess.Instance.IsBuildExternal)
                {
                    m_UiThreadDelegates.Enqueue(() =>
                    {
                        CLManager.ActivatePreviousOrDefaultChangelist();
                        RefreshPanel(true);
                    });
                }
            });

            // The backend is added after its initialization has been started and goes into both
            // lists, so it is both the clone source and the first backend handed out.
            lock (m_AllVersionControl)
                m_AllVersionControl.Add(versionControl);
            m_VersionControlPool.Add(versionControl);
        }

        public void Dispose()
        {
            // Disposes every backend ever created, whether it is pooled or currently allocated.
            foreach (var vc in m_AllVersionControl)
                vc.Dispose();
        }

        /// <summary>
        /// Registers this object with the tick service, so Update runs and queued completions
        /// execute, then adds the refresh menu item and the panel. A panel failure is shown in a
        /// message box and makes Start return false.
        /// </summary>
        public override bool Start()
        {
            TickService tickService = ToolFramework.Instance.ServiceManagerInstance.GetService<TickService>();
            if (tickService != null)
                tickService.AddUpdateableObject(this);

            MenuBarService menuBarService = ToolFramework.Instance.ServiceManagerInstance.GetService<MenuBarService>();
            // The menu item is added only when the menu service exists and the build is not
            // external.
            if (menuBarService != null && !FileAccess.Instance.IsBuildExternal)
            {
                m_RefreshMenuItem = new ToolStripMenuItem();
                m_RefreshMenuItem.Name = "Refresh Version Control";
                m_RefreshMenuItem.Text = "Refresh Version Control";
                // The click runs a full status refresh of every entity's files.
                m_RefreshMenuItem.Click += OnRefreshStatusButtonClick;

                menuBarService.AddSubMenuItem("Options", m_RefreshMenuItem);
            }

            if (!FileAccess.Instance.IsBuildExternal)
            {
                try
                {
                    // Any exception from panel creation or registration makes Start fail.
                    RegisterPanel();
                }
                catch (Exception ex)
                {
                    System.Windows.MessageBox.Show(ex.Message, "[VersionControlPlugin] Error during editor start");
                    return false;
                }
            }

            return true;
        }


        public override bool Stop()
        {
            return true;
        }

        public override void OnGameExits(object sender, EventArgs args)
        {
            // Only the reference is dropped; ShowPanel builds a new panel object the next time it
            // is called.
            if (m_VersionControlPanel != null)
                m_VersionControlPanel = null;
        }

        /// <summary>
        /// Both UI toggles do nothing while no panel exists.
        /// </summary>
        public override void EnableUI()
        {
            if (m_VersionControlPanel != null)
                m_VersionControlPanel.IsEnabled = true;
        }

        public override void DisableUI()
        {
            if (m_VersionControlPanel != null)
                m_VersionControlPanel.IsEnabled = false;
        }

        #endregion IPlugin implementation

        #region Versioning panel

        /// <summary>
        /// Creates the panel, adds a toolbar button that calls ShowPanel, docks the panel at the
        /// bottom, then sets its title through a callback and its icon from an embedded resource.
        /// </summary>
        private void RegisterPanel()
        {
            // Panel setup
            m_VersionControlPanel = new VCPlugin.Panel.Presentation.VersionControlPanel();

            // adding toolbar button
            var buttonViewModel = new ToolButtonViewModel();
            buttonViewModel.SetImageSource(VCPlugin.Properties.Resources.VersionControlPlugin);
            buttonViewModel.ToolTipText = "Version Control Panel";
            buttonViewModel.Command = new DelegateCommand(a => ShowPanel());
            MacrosHelper.GetService<ToolBarService>().AddItem(buttonViewModel, "General");

            // adding panel
            var panelService = MacrosHelper.GetService<PanelService>();
            panelService.AddPanel(m_VersionControlPanel, "Version Control Panel",
                EDockState.DockBottom);
            // The title is not known yet; the panel hands it to the callback, which then sets it
            // on the panel service.
            m_VersionControlPanel.GetTitleAsync(text => { panelService.SetTitle(m_VersionControlPanel, text); });
            panelService.SetIcon(m_VersionControlPanel, new System.Uri("/VersionControlPlugin;component/Resources/perforce.png", UriKind.Relative));
        }

        /// <summary>
        /// Restarts the panel's refresh of the pending changelists, and of the user configuration
        /// if asked. Only this code and the panel's own methods name the WPF panel, so the
        /// operations that call it do not.
        /// </summary>
        private void RefreshPanel(bool configuration)
        {
            if (configuration)
                m_VersionControlPanel.VersionControl.UserConfiguration.StartRefreshAsync();
            // The pending-items refresh is requested on every call; the configuration refresh only
            // when asked.
            m_VersionControlPanel.VersionControl.PendingItemContainer.StartRefreshItemsAsync();
        }

        /// <summary>
        /// Recreates the panel object when OnGameExits has cleared it, shows it only while it is
        /// hidden, and always activates it.
        /// </summary>
        private void ShowPanel()
        {
            if (m_VersionControlPanel == null)
            {
                m_VersionControlPanel = new VCPlugin.Panel.Presentation.VersionControlPanel();
            }

            var panelService = MacrosHelper.GetService<PanelService>();
            if (!m_VersionControlPanel.IsVisible)
            {
                panelService.Show(m_VersionControlPanel);
            }

            panelService.Activate(m_VersionControlPanel);
        }

        #endregion Versioning panel

        #region Busy Count

        /// <summary>
        /// Runs from Update when an asynchronous operation starts. Each call adds the progress task
        /// again and relabels the subtask with the current count, e.g. two operations in flight
        /// give "Running 2 command(s)...".
        /// </summary>
        private void IncreaseBusyCount()
        {
            if (m_ShowProgress)
            {
                m_BusyRefCount++;

                if (m_BusyRefCount > 0)
                {
                    MessageService msgSvc = ToolFramework.Instance.ServiceManagerInstance.GetService<MessageService>();
                    if (msgSvc != null)
                    {
                        var task = msgSvc.AddTask(c_VersoningTaskId);
                        if (task != null)
                        {
                            task.DisplayName = "Version Control";
                            task.TaskColor = DefaultTaskColors.CheckoutTaskColor;
                            task.SubtaskRemainTime = 3.0;
                            var subtask = task.AddSubtask(c_VersoningSubTaskId);
                            if (subtask != null)
                            {
                                subtask.DisplayName = "Running " + m_BusyRefCount + " command(s)...";
                                subtask.Stage = EProgressStage.InProgress;
                                subtask.IsIndeterminate = true;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs from Update after an operation's completion; it relabels the subtask and marks it
        /// Finished once the count reaches zero.
        /// </summary>
        private void DecreaseBusyCount()
        {
            if (m_ShowProgress)
            {
                m_BusyRefCount--;

                MessageService msgSvc = ToolFramework.Instance.ServiceManagerInstance.GetService<MessageService>();
                if (msgSvc != null)
                {
                    var task = msgSvc.GetTask(c_VersoningTaskId);
                    if (task != null)
                    {
                        var subtask = task.GetSubtask(c_VersoningSubTaskId);
                        if (subtask != null)
                        {
                            subtask.DisplayName = "Running " + m_BusyRefCount + " command(s)...";

                            if (m_BusyRefCount <= 0)
                            {
                                subtask.Stage = EProgressStage.Finished;
                            }
                        }
                    }
                }
            }
        }

        #endregion Busy Count

        public override void OnLevelLoaded(object sender, EventArgs e)
        {
            // A loaded level brings new entities, so the status of all their files is refreshed
            // asynchronously.
            RefreshAllStatus();
        }

        /// <summary>
        /// Example: "Level.DDS" lowercases to ".dds" and counts as binary; "notes.xml" does not and
        /// is treated as a regular file.
        /// </summary>
        private bool IsBinaryFile(Path filePath)
        {
            string extension = Path.GetExtension(filePath.StringPath).ToLower();
            return m_BinaryExtensions.Contains(extension);
        }


        /// <summary>
        /// Returns the cached instance, so changes made by callers land in the cache directly; null
        /// when the path was never cached.
        /// </summary>
        public FileInfo GetFileInfoFromCache(Path filePath)
        {
            FileInfo fileInfo = null;
            if (m_CacheFileInfo.TryGetValue(filePath, out fileInfo))
            {
                return fileInfo;
            }
            return null;
        }

        /// <summary>
        /// Reads only the cache and never queries the backend.
        /// </summary>
        public FileStatus GetFileStatusFromCache(Path filePath)
        {
            FileInfo file;

            if (m_CacheFileInfo.TryGetValue(filePath, out file))
            {
                return file.Status;
            }

            return FileStatus.Unknown;
        }

        /// <summary>
        /// Queries the backend through RetrieveFilesInfo, which also refreshes the cache and posts
        /// a timing message; Unknown when nothing came back.
        /// </summary>
        public FileStatus RetrieveFileStatus(Path filePath)
        {
			FileInfo f = RetrieveFileInfo(filePath);
			if(f!=null)
			{
				return f.Status;	
						
			}

			return FileStatus.Unknown;
        }

        /// <summary>
        /// Wraps the path in a one-element list; returns null when the backend returns no info or
        /// throws.
        /// </summary>
        public FileInfo RetrieveFileInfo(Path filePath)
        {
			List<Path> paths = new List<Path>(1);
			paths.Add(filePath);
			List<FileInfo> list = RetrieveFilesInfo(paths);
			if(list.Count > 0)
			{
				return list[0];
			}

			return null;
        }

        /// <summary>
        /// On a backend exception the error is logged and an empty list is returned; the backend
        /// always goes back to the pool.
        /// </summary>
        public List<Path> GetOpenFiles()
        {
            IVersionControl versionControl = null;
            try
            {
                versionControl = AllocVersionControl();
                return versionControl.GetOpenedFiles(GameDataPath, -1);
            }
            catch (VersionControlException e)
            {
                LogVersionControlException(e, "refresh status");
                return new List<Path>();
            }
            finally
            {
                FreeVersionControl(versionControl);
            }
        }

        /// <summary>
        /// Fetches into the cache first, then reads each status back from the cache in input order,
        /// so the result has exactly one entry per input path. A path the backend skipped reports
        /// whatever the cache already held, or Unknown.
        /// </summary>
        public List<FileStatus> RetrieveFileStatus(ICollection<Path> filePath)
        {
            List<FileStatus> retVal = new List<FileStatus>(filePath.Count);
            RetrieveFilesInfo(filePath);

			foreach (Path p in filePath)
			{
				retVal.Add(GetFileStatusFromCache(p));
			}

            return retVal;
        }

        /// <summary>
        /// Same query with the timing message enabled.
        /// </summary>
        public List<FileInfo> RetrieveFilesInfo(ICollection<Path> filePath)
        {
            return RetrieveFilesInfo(filePath, true);
        }

        /// <summary>
        /// Queries the backend once for all paths and stores every returned info under its
        /// ClientPath. On a backend exception it logs, returns an empty list and leaves the cache
        /// unchanged.
        /// </summary>
        public List<FileInfo> RetrieveFilesInfo(ICollection<Path> filePath, bool showInfo)
        {
            IVersionControl versionControl = null;
            List<FileInfo> retVal = null;
            // The stopwatch exists only when showInfo is true, and it is read only under that same
            // condition.
            Stopwatch sw = showInfo ? Stopwatch.StartNew() : null;
            try
            {
                versionControl = AllocVersionControl();
                retVal = versionControl.GetFilesStats(filePath);
            }
            catch (VersionControlException e)
            {
                LogVersionControlException(e, "refresh status");
                return new List<FileInfo>();
            }
            finally
            {
                FreeVersionControl(versionControl);
            }

            // No timing message for an empty request, when showInfo is false, or in external
            // builds.
            if (filePath.Count > 0 && showInfo && !FileAccess.Instance.IsBuildExternal)
            {
                var msTime = sw.ElapsedMilliseconds;
                ToolFramework.Instance.MessageService.PostInfoMessage("Version Control: Retrieving file infos (" + retVal.Count + "/" + filePath.Count + "): " + msTime + " ms");
            }

            foreach (var info in retVal)
            { 
               // A later refresh overwrites the entry for the same path.
               m_CacheFileInfo[info.ClientPath] = info; 
            }

            return retVal;
        }

        /// <summary>
        /// Answers from the cache where it can and queries the rest. The result lists the cached
        /// hits first, in input order, followed by the fetched or placeholder entries for the other
        /// paths.
        /// </summary>
        public List<FileInfo> CachedRetrieveFilesInfo(ICollection<Path> filePath, bool showInfo)
        {
            List<FileInfo> retVal = new List<FileInfo>();
            List<Path> notCached = new List<Path>();

            foreach (Path checkerFile in filePath)
            {
                FileInfo fileInfo = GetFileInfoFromCache(checkerFile);
                // A cached entry whose status is Unknown counts as a miss and is fetched again.
                if (fileInfo == null || fileInfo.Status == FileStatus.Unknown)
                    notCached.Add(checkerFile);
                else
                    retVal.Add(fileInfo);
            }

            if (notCached.Count > 0)
            {
                List<FileInfo> notCachedFileInfo = RetrieveFilesInfo(notCached, showInfo);
                // When the counts differ, the backend results are matched against the request in
                // order, by ClientPath.
                if (notCachedFileInfo == null || notCachedFileInfo.Count != notCached.Count)
                {
                    int iterator = 0;
                    int limit = notCachedFileInfo != null ? notCachedFileInfo.Count : 0;
                    // Example: requested [a, b, c] and backend returned [a, c]. a matches (cursor
                    // 1), b gets a placeholder holding only its path, and c matches (cursor 2),
                    // with no error. Returned [c, a]: a and b get placeholders, c matches (cursor
                    // 1), and the unread a makes the check after the loop throw.
                    foreach (var notCachedFile in notCached)
                    {
                        if (iterator < limit && notCachedFileInfo[iterator].ClientPath == notCachedFile)
                        {
                            retVal.Add(notCachedFileInfo[iterator]);
                            iterator++;
                        }
                        else
                        {
                            FileInfo info = new FileInfo();
                            info.ClientPath = notCachedFile;
                            retVal.Add(info);
                        }
                    }

                    // Backend results left unconsumed mean they came back out of request order or
                    // for paths that were not requested.
                    if (iterator < limit)
                        throw new VersionControlException("Failed to get the file info for all files.");
                }
                else
                {
                    retVal.AddRange(notCachedFileInfo);
                }
            }

            return retVal;
        }

        /// <summary>
        /// The query runs on a worker; the cache write and the callback run in Update. On failure
        /// the error is logged and the callback is not invoked. Unlike RefreshStatus, this does not
        /// raise StatusRefreshedEvent.
        /// </summary>
        public void RetrieveFilesInfoAndCallback(ICollection<Path> filePath, StatusRefreshedDelegate onFinished)
        {
            List<FileInfo> filesInfo = null;

            ExecuteAsync(
                versionControl =>
                    {
                        Stopwatch sw = Stopwatch.StartNew();
                        // The captured filesInfo is read by the completion, which is only queued
                        // after this delegate has returned.
                        filesInfo = versionControl.GetFilesStats(filePath);

                        if (filePath.Count > 0 && !FileAccess.Instance.IsBuildExternal)
                        {
                            var msTime = sw.ElapsedMilliseconds;
                            ToolFramework.Instance.MessageService.PostInfoMessage("Version Control: Retrieving file infos (" + filesInfo.Count + "/" + filePath.Count + "): " + msTime + " ms");
                        }
                    },
                exception =>
                    {
                        if (exception != null)
                        {
                            LogVersionControlException(exception, "refresh status");
                        }
                        else
                        {
                            // Keyed by ClientPath; a path returned twice keeps its last info.
                            Dictionary<Path, FileInfo> dic = new Dictionary<Path, FileInfo>();

                            foreach (FileInfo info in filesInfo)
                            {
                                m_CacheFileInfo[info.ClientPath] = info;
                                dic[info.ClientPath] = info;
                            }
                            if (onFinished != null)
                                onFinished(new StatusRefreshedEventArgs(dic));
                        }
                    }
            );
        }

        public void CheckOutEntities(ICollection<Entity> entities)
        {
            // The checkout runs on a worker and completes in Update.
            EntityVersioningCheckout checkout = new EntityVersioningCheckout(entities);
            ExecuteAsync(checkout);
        }

        public void CheckOutEntitiesAndCallback(ICollection<Entity> entities, StatusRefreshedDelegate onFinished)
        {
            EntityVersioningCheckout checkout = new EntityVersioningCheckout(entities);

            // The callback is attached to the operation's FileVersioningFinished event.
            if (onFinished != null)
                checkout.FileVersioningFinished += onFinished;

            ExecuteAsync(checkout);
        }

        public void CheckOutFilesAndCallback(ICollection<Path> files, StatusRefreshedDelegate onFinished)
        {
            FileVersioningCheckout checkout = new FileVersioningCheckout(files);

            if (onFinished != null)
                checkout.FileVersioningFinished += onFinished;

            ExecuteAsync(checkout);
        }

        public void CheckOutObjects(ICollection<EditableObject> objs)
        {
            // Same asynchronous pattern as the entity checkout, for editable objects.
            ObjectVersioningCheckout checkout = new ObjectVersioningCheckout(objs);
            ExecuteAsync(checkout);
        }

        public void RefreshObjects(ICollection<EditableObject> objs)
        {
            // Runs the object refresh operation asynchronously.
            ObjectVersioningRefresh refresh = new ObjectVersioningRefresh(objs);
            ExecuteAsync(refresh);
        }

        /// <summary>
        /// Runs both steps of the operation on the calling thread, so Result is read only after the
        /// operation's completion has run.
        /// </summary>
        public List<Entity> CheckOutEntitiesSync(ICollection<Entity> entities)
        {
            var checkout = new EntityVersioningCheckout(entities);
            ExecuteSync(checkout);
            return checkout.Result;
        }

        /// <summary>
        /// Same as CheckOutEntitiesSync, for editable objects.
        /// </summary>
        public List<EditableObject> CheckOutObjectsSync(ICollection<EditableObject> objs)
        {
            var checkout = new ObjectVersioningCheckout(objs);
            ExecuteSync(checkout);
            return checkout.Result;
        }

        #region Plugin Version Control interface

        /// <summary>
        /// Returns null on failure rather than an empty list, so callers must check for null.
        /// </summary>
        public List<Path> SubmitChangelist(int changelistId)
        {
            IVersionControl versionControl = null;
            try
            {
                versionControl = AllocVersionControl();
                return versionControl.SubmitChangelist(changelistId);
            }
            catch (VersionControlException e)
            {
                LogVersionControlException(e, "Submit Changelist");
                return null;
            }
            finally
            {
                FreeVersionControl(versionControl);
            }
        }

        /// <summary>
        /// Returns -1 when the backend throws.
        /// </summary>
        public int RevertChangelist(int changelistId, bool unchangedOnly)
        {
            IVersionControl versionControl = null;
            try
            {
                versionControl = AllocVersionControl();
                return versionControl.RevertChangelist(changelistId, unchangedOnly);
            }
            catch (VersionControlException e)
            {
                LogVersionControlException(e, "Revert Changelist");
                return -1;
            }
            finally
            {
                FreeVersionControl(versionControl);
            }
        }

        /// <summary>
        /// Returns false when the backend throws.
        /// </summary>
        public bool ExportFileContent(Path file, int changeListId, Path destination, bool checkShelvedFiles)
        {
            IVersionControl versionControl = null;
            try
            {
                versionControl = AllocVersionControl();
                return versionControl.ExportFileContent(file, changeListId, destination);
            }
            catch (VersionControlException e)
            {
                LogVersionControlException(e, "Write file content to");
                return false;
            }
            finally
            {
                FreeVersionControl(versionControl);
            }
        }

        public bool ExportFileContent(Path file, int changeListId, Path destination)
        {
            return ExportFileContent(file, changeListId, destination, false);
        }

        /// <summary>
        /// Returns an empty history when the backend throws.
        /// </summary>
        public List<BelraLor.VersionControl.FileVersionInfo> GetFileHistory(Path filePath)
        {
            IVersionControl versionControl = null;
            try
            {
                versionControl = AllocVersionControl();
                return versionControl.GetFileHistory(filePath);
            }
            catch (VersionControlException e)
            {
                LogVersionControlException(e, "Get File History");
                return new List<BelraLor.VersionControl.FileVersionInfo>();
            }
            finally
            {
                FreeVersionControl(versionControl);
            }
        }

        /// <summary>
        /// Reports false when the backend throws, the same result as a file that is not versioned.
        /// </summary>
        public bool IsUnderVersionControl(Path file)
        {
            IVersionControl versionControl = null;
            try
            {
                versionControl = AllocVersionControl();
                return versionControl.IsUnderVersionControl(file);
            }
            catch (VersionControlException e)
            {
                LogVersionControlException(e, "Is Under VersionControl");
                return false;
            }
            finally
            {
                FreeVersionControl(versionControl);
            }
        }

        /// <summary>
        /// One-item list used by the single-file wrappers.
        /// </summary>
        private List<TType> CreateList<TType>(TType item)
        {
            return new List<TType>(1) { item };
        }

        public bool MoveFile(Path from, Path to, bool exclusiveOpen)
        {
            // The single-file wrappers succeed only when exactly one path comes back from the
            // batch call.
            return MoveFiles(CreateList(new FilePair(from, to)), exclusiveOpen).Count == 1;
        }

        public bool AddFile(Path fileName, bool exclusiveOpen)
        {
            return AddFiles(CreateList(fileName), exclusiveOpen).Count == 1;
        }

        public bool EditFile(Path fileName, bool exclusiveOpen)
        {
            return EditFiles(CreateList(fileName), exclusiveOpen).Count == 1;
        }

        public bool RevertUnchangedFile(Path fileName)
        {
            return RevertUnchangedFiles(CreateList(fileName)).Count == 1;
        }

        /// <summary>
        /// Splits the pairs into binary and regular files by the source extension and offers to
        /// make read-only sources writable; answering No leaves them read-only and the move still
        /// runs. Binary pairs are moved before regular ones, all on one backend in the active
        /// changelist. Every returned path is marked as an add in the cache.
        /// </summary>
        public List<Path> MoveFiles(ICollection<FilePair> files, bool exclusiveOpen)
        {
            IVersionControl versionControl = null;
            var addedFiles = new List<Path>();

            var sw = Stopwatch.StartNew();
            List<FilePair> binFiles = new List<FilePair>();
            List<FilePair> txtFiles = new List<FilePair>();

            bool madeFilesReadonly = false;
            string readOnlyFilesString = "";
            foreach (FilePair file in files)
            {
                if (IsBinaryFile(file.From))
                    binFiles.Add(file);
                else
                    txtFiles.Add(file);

                Path filePath = file.From;
                // Each source is checked on disk: only files that exist and are read-only are
                // listed.
                BelraLor.IO.FileInfo fileInfo = new BelraLor.IO.FileInfo(filePath.ToString());
                if (fileInfo.Exists && fileInfo.IsReadOnly)
                {
                    madeFilesReadonly = true;
                    // Example: at 250 characters the list still takes a 40-character path and
                    // reaches 291; the trim below cuts it back to 256 and adds "...".
                    if (readOnlyFilesString.Length < Constants.MaxFileListLength)
                    {
                        readOnlyFilesString += "\n";
                        readOnlyFilesString += file.From.ToString();
                    }
                }
            }

            IMessageService errors = ToolFramework.Instance.MessageService;
            if (madeFilesReadonly)
            {
                if (readOnlyFilesString.Length > Constants.MaxFileListLength)
                    readOnlyFilesString = readOnlyFilesString.Substring(0, Constants.MaxFileListLength) + "...";

                // Blocks until the user answers, also when called from a background thread.
                if (AskYesNoOnUiThread("Trying to move files that are readonly on disk, would you like to make them writable? Files:" +
                        readOnlyFilesString))
                {
                    foreach (FilePair fileName in files)
                    {
                        try
                        {
                            Path filePath = fileName.From;
                            BelraLor.IO.FileInfo fileInfo = new BelraLor.IO.FileInfo(filePath.ToString());
                            if (fileInfo.Exists && fileInfo.IsReadOnly)
                            {
                                fileInfo.IsReadOnly = false;
                            }
                        }
                        catch (Exception e)
                        {
                            errors.PostErrorMessage("Failed to make file '" + fileName.From.ToString() + "' writable!\nException: " + e.Message);
                        }
                    }
                }
            }

            try
            {
                int clid = Changelist.s_ChangelistIdInvalid;
                // Without a valid active changelist the default changelist is used, and an error
                // is posted.
                if (!CLManager.GetActiveChangelistId(out clid))
                {
                    ToolFramework.Instance.MessageService.PostErrorMessage("failed to get a valid active changelist id - using default changelist instead");
                    clid = Changelist.s_ChangelistIdDefault;
                }

                versionControl = AllocVersionControl();

                // Each pair is one backend call, and every path that call returns is collected.
                foreach (FilePair fileName in binFiles)
                    addedFiles.AddRange(versionControl.MoveFile(clid, fileName.From, fileName.To, BelraLor.FileType.Binary, exclusiveOpen));

                foreach (FilePair fileName in txtFiles)
                    addedFiles.AddRange(versionControl.MoveFile(clid, fileName.From, fileName.To, BelraLor.FileType.Regular, exclusiveOpen));
            }
            catch (VersionControlException e)
            {
                LogVersionControlException(e, "move file");
                // A failure discards any paths gathered from earlier pairs and returns an empty
                // list.
                return new List<Path>();
            }
            finally
            {
                FreeVersionControl(versionControl);
            }

            if (files.Count > 0 && !FileAccess.Instance.IsBuildExternal)
            {
                var msTime = sw.ElapsedMilliseconds;
                errors.PostInfoMessage("Version Control: Moved files (" + addedFiles.Count + "/" + files.Count + "): " + msTime + " ms");
            }

            // Moved paths get cache entries, created when missing, flagged as in the client with
            // an add action; their status is left as it was.
            foreach (Path filePath in addedFiles)
            {
                FileInfo fileInfo = GetFileInfoFromCache(filePath);
                if (fileInfo == null)
                {
                    fileInfo = new FileInfo();
                    fileInfo.ClientPath = filePath;
                    m_CacheFileInfo[filePath] = fileInfo;
                }
                fileInfo.IsInClient = true;
                fileInfo.Action = FileAction.Add;
            }

            return addedFiles;
        }

        /// <summary>
        /// Shows a Yes/No warning on the WPF dispatcher and returns whether Yes was chosen.
        /// Dispatcher.Invoke is synchronous: on the UI thread it runs the dialog directly, from a
        /// background thread it waits for the UI thread. Kept apart so that the file operations
        /// themselves name no WPF type.
        /// </summary>
        private static bool AskYesNoOnUiThread(string text)
        {
            return System.Windows.Application.Current.Dispatcher.Invoke(new Func<MessageBoxResult>(() =>
                BelraLor.Controls.MessageBox.Show(EditorFramework.FrameworkClass.Application.EditorWindow.Handle,
                text, "Warning", MessageBoxButton.YesNo))) == MessageBoxResult.Yes;
        }

        /// <summary>
        /// Like MoveFiles, but answering No returns an empty list before version control is
        /// touched, and in build mode read-only files are made writable without asking. The backend
        /// call goes through TryExecute, so one changelist error is retried in the editor
        /// changelist.
        /// </summary>
        public List<Path> AddFiles(ICollection<Path> files, bool exclusiveOpen)
        {
            IVersionControl versionControl = null;
            var addedFiles = new List<Path>();

            var sw = Stopwatch.StartNew();
            List<Path> binFiles = new List<Path>();
            List<Path> txtFiles = new List<Path>();

            // Set when any file exists on disk and is read-only.
            bool madeFilesAbsolute = false;
            string readOnlyFilesString = "";
            foreach (Path file in files)
            {
                if (IsBinaryFile(file))
                    binFiles.Add(file);
                else
                    txtFiles.Add(file);

                BelraLor.IO.FileInfo fileInfo = new BelraLor.IO.FileInfo(file.ToString());
                if (fileInfo.Exists && fileInfo.IsReadOnly)
                {
                    madeFilesAbsolute = true;
                    if (readOnlyFilesString.Length < Constants.MaxFileListLength)
                    {
                        readOnlyFilesString += "\n";
                        readOnlyFilesString += file.ToString();
                    }
                }
            }

            IMessageService errors = ToolFramework.Instance.MessageService;
            if (madeFilesAbsolute)
            {
                if (readOnlyFilesString.Length > Constants.MaxFileListLength)
                    readOnlyFilesString = readOnlyFilesString.Substring(0, Constants.MaxFileListLength) + "...";

                bool makeWritable = true;
                // In build mode no dialog appears and files are always made writable.
                if (!ToolFramework.Instance.BuildModeActive)
                {
                    makeWritable = AskYesNoOnUiThread("Trying to add files to version control that are readonly on disk, would you like to make them writable? Files:" +
                        readOnlyFilesString);
                }

                if (makeWritable)
                {
                    foreach (Path fileName in files)
                    {
                        try
                        {
                            BelraLor.IO.FileInfo fileInfo = new BelraLor.IO.FileInfo(fileName.ToString());
                            if (fileInfo.Exists && fileInfo.IsReadOnly)
                            {
                                fileInfo.IsReadOnly = false;
                            }
                        }
                        catch (Exception e)
                        {
                            errors.PostErrorMessage("Failed to make file '" + fileName.ToString() + "' writable!\nException: " + e.Message);
                        }
                    }
                }
                else
                {
                    return new List<Path>(); // cancel locking
                }
            }

            if (TryExecute(vc =>
                {
                    // The changelist is resolved inside the delegate, so the retry after
                    // ActivateEditorChangelist picks up the newly active changelist.
                    int clid = Changelist.s_ChangelistIdInvalid;
                    if (!CLManager.GetActiveChangelistId(out clid))
                    {
                        ToolFramework.Instance.MessageService.PostErrorMessage("failed to get a valid active changelist id - using default changelist instead");
                        clid = Changelist.s_ChangelistIdDefault;
                    }

                    // An empty group is not sent to the backend.
                    if (binFiles.Count > 0)
                    {
                        addedFiles.AddRange(vc.AddFiles(clid, binFiles, BelraLor.FileType.Binary, exclusiveOpen));
                    }

                    if (txtFiles.Count > 0)
                    {
                        addedFiles.AddRange(vc.AddFiles(clid, txtFiles, BelraLor.FileType.Regular, exclusiveOpen));
                    }
                }, nameof(AddFiles)) != null)
            {
                // TryExecute returns the final exception, and a non-null one means the add failed.
                return new List<Path>();
            }

            if (files.Count > 0 && !FileAccess.Instance.IsBuildExternal)
            {
                var msTime = sw.ElapsedMilliseconds;
                errors.PostInfoMessage("Version Control: Add files (" + addedFiles.Count + "/" + files.Count + "): " + msTime + " ms");
            }

            // Added paths get cache entries, created when missing, with an add action.
            foreach (Path filePath in addedFiles)
            {
                FileInfo fileInfo = GetFileInfoFromCache(filePath);
                if (fileInfo == null)
                {
                    fileInfo = new FileInfo();
                    fileInfo.ClientPath = filePath;
                    m_CacheFileInfo[filePath] = fileInfo;
                }
                fileInfo.IsInClient = true;
                fileInfo.Action = FileAction.Add;
            }

            return addedFiles;
        }

        /// <summary>
        /// Opens the files in the active changelist and makes every opened file writable. Files the
        /// backend did not open are checked again: those unknown to the depot are added instead.
        /// With exclusiveOpen, the result is re-read and narrowed to files now reported Open.
        /// dicInfos stays null unless that exclusive pass completes.
        /// </summary>
        internal void InternalEditFiles(
            IVersionControl versionControl,
            ICollection<Path> files,
            bool exclusiveOpen,
            out List<Path> editedFiles,
            out Dictionary<Path, FileInfo> dicInfos)
        {
            dicInfos = null;

            int clid = Changelist.s_ChangelistIdInvalid;
            if (!CLManager.GetActiveChangelistId(out clid))
            {
                ToolFramework.Instance.MessageService.PostErrorMessage("failed to get a valid active changelist id - using default changelist instead");
                clid = Changelist.s_ChangelistIdDefault;
            }

            // The returned list can be shorter than the request, for example when some files are
            // not in the depot.
            editedFiles = versionControl.EditFiles(clid, files, exclusiveOpen);

            IMessageService errors = ToolFramework.Instance.MessageService;
            foreach (Path filePath in editedFiles)
            {
                try
                {
                    BelraLor.IO.FileInfo fileInfo = new BelraLor.IO.FileInfo(filePath.ToString());

                    if (fileInfo.IsReadOnly)
                    {
                        fileInfo.IsReadOnly = false;
                    }
                }
                catch (Exception e)
                {
                    errors.PostErrorMessage("Failed to make file '" + filePath.ToString() + "' writable!\nException: " + e.Message);
                }
            }

            // Example: request [a, b, c], opened [a] leaves [b, c]. The stats show b in the client
            // but not the depot, and say nothing of c, so both go to AddFiles.
            if (editedFiles.Count != files.Count)
            {
                List<Path> filesLeft = new List<Path>(files);
                // Remove drops one occurrence per opened path.
                foreach (Path filePath in editedFiles)
                    filesLeft.Remove(filePath);

                List<Path> notInDepot = new List<Path>();
                List<Path> inDepot = new List<Path>();

                foreach (FileInfo info in versionControl.GetFilesStats(filesLeft))
                {
                    if (info.IsInClient && !info.IsInDepot)
                        notInDepot.Add(info.ClientPath);
                    else
                    {
                        inDepot.Add(info.ClientPath);
                        // A depot file that is in sync but was not opened is still made writable.
                        if (info.Status == FileStatus.InSync)
                        {
                            try
                            {
                                BelraLor.IO.FileInfo fileInfo = new BelraLor.IO.FileInfo(info.ClientPath.ToString());
                                if (fileInfo.IsReadOnly)
                                {
                                    fileInfo.IsReadOnly = false;
                                }
                            }
                            catch (Exception e)
                            {
                                errors.PostErrorMessage("Failed to make file '" + info.ClientPath.ToString() + "' writable!\nException: " + e.Message);
                            }
                        }
                    }
                }

                foreach (Path file in filesLeft)
                {
                    if (!notInDepot.Contains(file) && !inDepot.Contains(file))
                        notInDepot.Add(file);
                }

                // AddFiles allocates its own backend while this one is held, and may ask the user
                // about read-only files.
                editedFiles.AddRange(AddFiles(notInDepot, exclusiveOpen));
            }

            // If requested, check the open files
            if (exclusiveOpen)
            {
                // The stats are fetched again to learn which of the files are now actually open.
                List<FileInfo> editedFileInfos = versionControl.GetFilesStats(editedFiles);
                // A count mismatch is treated as a failure: the error is shown, the files are
                // reverted if unchanged, and the result is emptied.
                if (editedFileInfos.Count != editedFiles.Count)
                {
                    string error = $"Could not fetch file information for all edited files. Some are possibly read-only or don't exist. Please stop the editor and retry.";

                    errors.PostErrorMessage(error);
                    System.Windows.Forms.MessageBox.Show(error, "File error", MessageBoxButtons.OK, MessageBoxIcon.Error);

                    versionControl.RevertUnchangedFiles(editedFiles);
                    editedFiles = new List<Path>();
                    // dicInfos is still null here, and editedFiles is empty, so EditFiles changes
                    // nothing in the cache.
                    return;
                }

                dicInfos = new Dictionary<Path, FileInfo>();
                foreach (FileInfo fileInfo in editedFileInfos)
                {
                    dicInfos[fileInfo.ClientPath] = fileInfo;
                }

                List<Path> newAdded = new List<Path>();
                List<Path> unchanged = new List<Path>();
                // Relies on the stats having an entry keyed by each edited path; the dictionary
                // indexer throws for a missing key.
                foreach (Path filePath in editedFiles)
                {
                    // Files now open at the head revision are kept as the edited result, and
                    // the others are reverted-if-unchanged. Files the revert reports back get
                    // their cached Action cleared.
                    if (dicInfos[filePath].Status == FileStatus.Open)
                        newAdded.Add(filePath);
                    else
                        unchanged.Add(filePath);
                }

                editedFiles = newAdded;

                List<Path> changedFiles = versionControl.RevertUnchangedFiles(unchanged);
                // A mismatch is only reported; the paths that did come back are still processed.
                if (changedFiles.Count != unchanged.Count)
                {
                    string error = $"Could not fetch file information for all unchanged files. Some are possibly read-only or don't exist. Please stop the editor and retry.";

                    errors.PostErrorMessage(error);
                    System.Windows.Forms.MessageBox.Show(error, "File error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

                // These infos are the objects in dicInfos, which EditFiles then writes into the
                // cache, so the cleared action reaches the cache.
                foreach (Path filePath in changedFiles)
                {
                    FileInfo fileInfo = dicInfos[filePath];
                    fileInfo.Action = FileAction.None;
                    fileInfo.CurrentUser = String.Empty;
                }
            }
        }

        /// <summary>
        /// Runs InternalEditFiles through TryExecute, so a changelist error is retried once. On
        /// final failure the result is an empty list. Without exclusive infos, the cache entries of
        /// edited paths are marked as edits; with them, the fetched infos replace the cache
        /// entries.
        /// </summary>
        public List<Path> EditFiles(ICollection<Path> files, bool exclusiveOpen)
        {
            List<Path> editedFiles = null;
            Dictionary<Path, FileInfo> dicInfos = null;

            var sw = Stopwatch.StartNew();
            if (TryExecute(vc =>
                {
                    InternalEditFiles(vc, files, exclusiveOpen, out editedFiles, out dicInfos);
                }, nameof(EditFiles)) != null)
            {
                // Also covers the case where the delegate never assigned the out values.
                editedFiles = new List<Path>();
            }

            if (files.Count > 0 && !FileAccess.Instance.IsBuildExternal)
            {
                var msTime = sw.ElapsedMilliseconds;
                ToolFramework.Instance.MessageService.PostInfoMessage("Version Control: Open files (" + editedFiles.Count + "/" + files.Count + "): " + msTime + " ms");
            }

            if (dicInfos == null)
            {
                foreach (Path filePath in editedFiles)
                {
                    FileInfo fileInfo = GetFileInfoFromCache(filePath);
                    if (fileInfo == null)
                    {
                        fileInfo = new FileInfo();
                        fileInfo.ClientPath = filePath;
                        fileInfo.IsInDepot = true;
                        m_CacheFileInfo[filePath] = fileInfo;
                    }
                    fileInfo.IsInClient = true;
                    fileInfo.Action = FileAction.Edit;
                }
            }
            else
            {
                InternalRefreshStatus(dicInfos.Values);
            }

            return editedFiles;
        }

        /// <summary>
        /// The backend is freed before the cache and the entity statuses are updated from the
        /// reverted paths.
        /// </summary>
        public List<Path> RevertFiles(ICollection<Path> files)
        {
            IVersionControl versionControl = null;
            List<Path> revertedFiles = null;
            var sw = Stopwatch.StartNew();
            try
            {
                versionControl = AllocVersionControl();
                revertedFiles = versionControl.RevertFiles(files);
            }
            catch (VersionControlException e)
            {
                LogVersionControlException(e, "revert files");
                // On failure the cache and the entity statuses are left untouched.
                return new List<Path>();
            }
            finally
            {
                FreeVersionControl(versionControl);
            }

            if (files.Count > 0 && !FileAccess.Instance.IsBuildExternal)
            {
                var msTime = sw.ElapsedMilliseconds;
                ToolFramework.Instance.MessageService.PostInfoMessage("Version Control: Revert files (" + revertedFiles.Count + "/" + files.Count + "): " + msTime + " ms");
            }

            InternalTreatRevertFiles(revertedFiles);

            return revertedFiles;
        }

        /// <summary>
        /// Same flow as RevertFiles, but the backend reverts only files without changes.
        /// </summary>
        public List<Path> RevertUnchangedFiles(ICollection<Path> files)
        {
            IVersionControl versionControl = null;
            List<Path> revertedFiles = null;
            var sw = Stopwatch.StartNew();
            try
            {
                versionControl = AllocVersionControl();
                revertedFiles = versionControl.RevertUnchangedFiles(files);
            }
            catch (VersionControlException e)
            {
                LogVersionControlException(e, "revert unchanged files");
                return new List<Path>();
            }
            finally
            {
                FreeVersionControl(versionControl);
            }

            if (files.Count > 0 && !FileAccess.Instance.IsBuildExternal)
            {
                var msTime = sw.ElapsedMilliseconds;
                ToolFramework.Instance.MessageService.PostInfoMessage("Version Control: Revert unchanged files (" + revertedFiles.Count + "/" + files.Count + "): " + msTime + " ms");
            }

            InternalTreatRevertFiles(revertedFiles);

            return revertedFiles;
        }

        /// <summary>
        /// Cached entries of reverted added files are dropped, so the next query fetches them
        /// again; other entries have their action cleared; uncached paths are ignored. The status
        /// handler is then called directly, on the caller's thread.
        /// </summary>
        private void InternalTreatRevertFiles(ICollection<Path> revertedFiles)
        {
            foreach (Path filePath in revertedFiles)
            {
                FileInfo fileInfo = GetFileInfoFromCache(filePath);
                if (fileInfo != null)
                {
                    if (fileInfo.Action == FileAction.Add)
                    {
                        m_CacheFileInfo.Remove(filePath);

                    }
                    else
                    {
                        fileInfo.Action = FileAction.None;
                    }
                }
            }
            // The objects of the reverted files take their state again (locked once no longer open).
            VersionControlPlugin_OnRefreshStatus(this, null);
        }

        /// <summary>
        /// Deleted paths are removed from the cache, so later cache reads report Unknown until they
        /// are fetched again.
        /// </summary>
        public List<Path> DeleteFiles(ICollection<Path> files)
        {
            IVersionControl versionControl = null;
            List<Path> deletedFiles = null;
            var sw = Stopwatch.StartNew();
            try
            {
                int clid = Changelist.s_ChangelistIdInvalid;
                // The changelist lookup sits inside the try, before allocation, so the finally may
                // receive a null backend, which FreeVersionControl ignores.
                if (!CLManager.GetActiveChangelistId(out clid))
                {
                    ToolFramework.Instance.MessageService.PostErrorMessage("failed to get a valid active changelist id - using default changelist instead");
                    clid = Changelist.s_ChangelistIdDefault;
                }

                versionControl = AllocVersionControl();
                deletedFiles = versionControl.DeleteFiles(clid, files);
            }
            catch (VersionControlException e)
            {
                LogVersionControlException(e, "delete files");
                return new List<Path>();
            }
            finally
            {
                FreeVersionControl(versionControl);
            }

            if (files.Count > 0 && !FileAccess.Instance.IsBuildExternal)
            {
                var msTime = sw.ElapsedMilliseconds;
                ToolFramework.Instance.MessageService.PostInfoMessage("Version Control: Delete files (" + deletedFiles.Count + "/" + files.Count + "): " + msTime + " ms");
            }

            foreach (Path filePath in deletedFiles)
            {
                m_CacheFileInfo.Remove(filePath);
            }

            return deletedFiles;
        }

        /// <summary>
        /// The list overload refreshes the cache after syncing, so the status read here is current;
        /// success means InSync or Open.
        /// </summary>
        public bool GetLatestRevision(Path filePath)
        {
            GetLatestRevision(CreateList(filePath));
            FileStatus status = GetFileStatusFromCache(filePath);

            return status == FileStatus.InSync || status == FileStatus.Open;
        }

        public List<Path> GetLatestRevision(ICollection<Path> files)
        {
            IVersionControl versionControl = null;
            List<Path> outSyncedFiles = null;
            try
            {
                versionControl = AllocVersionControl();
                // A sync failure is logged and null is returned, but the cache refresh below still
                // runs.
                outSyncedFiles = versionControl.SyncFiles(files);
            }
            catch (VersionControlException e)
            {
                LogVersionControlException(e, "get last revision");
            }
            finally
            {
                FreeVersionControl(versionControl);
            }

            // Allocates another backend and posts the timing message.
            RetrieveFilesInfo(files);
            return outSyncedFiles;
        }

        public Path GetWorkspaceRoot()
        {
            IVersionControl versionControl = null;
            try
            {
                versionControl = AllocVersionControl();
                return versionControl.GetWorkspaceRoot();
            }
            catch (VersionControlException e)
            {
                LogVersionControlException(e, "get workspace root");
                // Path.Empty marks failure.
                return Path.Empty;
            }
            finally
            {
                FreeVersionControl(versionControl);
            }
        }

        /// <summary>
        /// A new entry is stored under the given path with only the depot and client flags set, and
        /// its action becomes Edit.
        /// </summary>
        internal void MarkAsOpenForEdit(Path filePath)
        {
            FileInfo fileInfo = GetFileInfoFromCache(filePath);
            if (fileInfo == null)
            {
                fileInfo = new FileInfo();
                fileInfo.IsInDepot = true;
                fileInfo.IsInClient = true;
                m_CacheFileInfo[filePath] = fileInfo;
            }
            fileInfo.Action = FileAction.Edit;
        }

        /// <summary>
        /// Collects the main and extra files of every entity in every controller and refreshes them
        /// asynchronously.
        /// </summary>
        public void RefreshAllStatus()
        {
            HashSet<Path> files = ComputeOpenedFileList();
            RefreshStatus(files, true, null);
        }

        public void RefreshStatus(ICollection<Path> files)
        {
            RefreshStatus(files, false, null);
        }

        public void RefreshStatusAndCallback(ICollection<Path> files, StatusRefreshedDelegate del)
        {
            RefreshStatus(files, false, del);
        }

        /// <summary>
        /// The worker fetches the infos; the completion in Update logs the timing, caches the
        /// non-minimal infos, calls the callback and then raises StatusRefreshedEvent. Example with
        /// MinimalChecks and three files, two of them read-only on disk: one file is queried, the
        /// two get placeholders, and the message reads 3/3.
        /// </summary>
        public void RefreshStatus(ICollection<Path> files, bool lockButton, StatusRefreshedDelegate del)
        {
            List<FileInfo> filesInfo = null;

            long msTime = 0;
            ExecuteAsync(
                versionControl =>
                    {
                        var sw = Stopwatch.StartNew();
                        filesInfo = new List<FileInfo>();
                        List<Path> pathsInfo = new List<Path>();
                        // With MinimalChecks, only files that exist and are read-only skip the
                        // backend; missing or writable files are still queried.
                        if (MinimalChecks)
                        {
                            foreach (Path path in files)
                            {
                                BelraLor.IO.FileInfo elmeLioInfo = new BelraLor.IO.FileInfo(path.StringPath);
                                if (!(elmeLioInfo.Exists && elmeLioInfo.IsReadOnly))
                                {
                                    pathsInfo.Add(path);
                                    continue;
                                }

                                // Placeholder: flagged as minimal and in the client, with nothing
                                // else set.
                                filesInfo.Add(new FileInfo { MinimalInfo = true, ClientPath = path, IsInClient = true });
                            }
                        }
                        else
                        {
                            pathsInfo.AddRange(files);
                        }

                        // The backend is called even when every file got a placeholder and the
                        // query list is empty.
                        filesInfo.AddRange(versionControl.GetFilesStats(pathsInfo));
                        // Captured by the completion, which is queued only after this delegate
                        // returns.
                        msTime = sw.ElapsedMilliseconds;
                    },
                exception =>
                    {
                        if (exception != null)
                        {
                            LogVersionControlException(exception, "refresh status");
                        }
                        else
                        {
                            if (!FileAccess.Instance.IsBuildExternal)
                            {
                                ToolFramework.Instance.MessageService.PostInfoMessage("Version Control: Retrieving file infos (" + filesInfo.Count + "/" + files.Count + "): " + msTime + " ms");
                            }
                            Dictionary<Path, FileInfo> dic = new Dictionary<Path, FileInfo>();

                            foreach (FileInfo info in filesInfo)
                            {
                                if (!info.MinimalInfo)
                                {
                                    m_CacheFileInfo[info.ClientPath] = info; // Don't cache minimal information
                                }

                                // The dictionary passed on includes the minimal infos, although
                                // the cache does not.
                                dic[info.ClientPath] = info;
                            }

                            // The callback runs before the event.
                            if (del != null)
                                del(new StatusRefreshedEventArgs(dic));

                            // The entity handler reads the cache, so entities whose files got
                            // minimal infos keep whatever status the cache held before.
                            if (StatusRefreshedEvent != null)
                                StatusRefreshedEvent(this, new StatusRefreshedEventArgs(dic));
                        }
                    }
            );
        }
        /// <summary>
        /// Overwrites the cache entries for the given infos, keyed by ClientPath, without touching
        /// other entries.
        /// </summary>
        internal void InternalRefreshStatus(ICollection<FileInfo> infos)
        {
            foreach (FileInfo info in infos)
            {
                m_CacheFileInfo[info.ClientPath] = info;
            }
        }

        /// <summary>
        /// The main file sets the entity status and each extra file adds its own status. An
        /// uncached main file gives Unknown and leaves the rights unchanged.
        /// </summary>
        public void RefreshEntityStatusFromCache(Entity entity)
        {
            entity.VersionControlStatus = GetFileStatusFromCache(entity.FileName);
            foreach (Path file in entity.ExtraFileNames)
            {
                entity.AddFileStatus(GetFileStatusFromCache(file));
            }
            // The rights follow: an object whose depot file is not open here is locked until it is
            // checked out; a file version control does not hold keeps its rights.
            FileInfo info = GetFileInfoFromCache(entity.FileName);
            if (entity.VersionControlStatus == FileStatus.Open)
                entity.SetFileRights(EFileRights.CheckedOutByYou);
            else if (info != null && info.IsInDepot)
                entity.SetFileRights(EFileRights.ReadOnly);
        }

        /// <summary>
        /// The set removes duplicates when several entities share a file; empty main and extra file
        /// names are skipped.
        /// </summary>
        private HashSet<Path> ComputeOpenedFileList()
        {
            HashSet<Path> files = new HashSet<Path>();
            foreach (EntityController controller in EntityController.AllControllers)
            {
                foreach (Entity entity in controller.Objects.Values)
                {
                    String mainFileName = entity.FileName;
                    if (!String.IsNullOrEmpty(mainFileName))
                        files.Add(mainFileName);

                    foreach (Path s in entity.ExtraFileNames)
                    {
                        if (!s.IsNullOrEmpty())
                            files.Add(s);
                    }
                }
            }

            return files;
        }

        #endregion Plugin Version Control interface

        #region Internal operation and events

        /// <summary>
        /// Runs the delegate at most twice. The first changelist error activates the editor
        /// changelist, refreshes the panel and retries; any other VersionControlException, or a
        /// second one, is returned. Null means success. Each attempt allocates and frees its own
        /// backend, and other exceptions propagate after the finally.
        /// </summary>
        internal VersionControlException TryExecute(
            ExecuteAsyncDelegate executeDelegate,
            string operationName)
        {
            IVersionControl versionControl = null;
            VersionControlException retVal = null;
            bool tryAgain = false;
            // Once set, this flag stays true, which prevents a third attempt.
            bool tryAgainChangelistActivated = false;
            do
            {
                if (tryAgain)
                {
                    tryAgain = false;
                    tryAgainChangelistActivated = true;
                }

                try
                {
                    versionControl = AllocVersionControl();
                    executeDelegate(versionControl);
                }
                catch (VersionControlException e)
                {
                    // Every failure is reported, including the first one that triggers the retry.
                    ExceptionHelper.HandleException(e, operationName);
                    if (e.IsChangelistError && !tryAgainChangelistActivated)
                    {
                        CLManager.ActivateEditorChangelist();
                        RefreshPanel(false);
                        tryAgain = true;
                    }
                    else
                    {
                        retVal = e;
                    }
                }
                finally
                {
                    FreeVersionControl(versionControl);
                }
            } while (tryAgain);
            return retVal;
        }

        /// <summary>
        /// Runs the backend work on a task-pool thread and queues its completion for Update. The
        /// busy increment is queued first, and the completion only after TryExecute returns, so the
        /// completion sees everything the worker wrote.
        /// </summary>
        internal void ExecuteAsync(
            ExecuteAsyncDelegate asyncDelegate,
            ExecuteSyncDelegate syncDelegate)
        {
            Task.Factory.StartNew(() =>
            {
                m_UiThreadDelegates.Enqueue(() => IncreaseBusyCount());

                VersionControlException exception = TryExecute(vc =>
                {
                    asyncDelegate(vc);
                }, asyncDelegate.Method.DeclaringType.Name);

                // The completion and the busy decrement run together in Update; a throwing
                // completion is reported there and does not reach Update's own catch.
                m_UiThreadDelegates.Enqueue(() => {
                    try
                    {
                        syncDelegate(exception);
                        DecreaseBusyCount();
                    }
                    catch (Exception e)
                    {
                        ExceptionHelper.HandleException(e, syncDelegate.Method.DeclaringType.Name);
                    }
                });
            });
        }

        internal void ExecuteAsync(IAsyncOperation operation)
        {
            // The operation's ExecuteAsync is the backend step and its ExecuteSync the completion.
            ExecuteAsync(versionControl => operation.ExecuteAsync(versionControl),
                (exception) => operation.ExecuteSync(exception));
        }

        /// <summary>
        /// Runs the same two steps on the calling thread without touching the busy count; an
        /// exception from the completion is reported, not rethrown.
        /// </summary>
        internal void ExecuteSync(
            ExecuteAsyncDelegate asyncDelegate,
            ExecuteSyncDelegate syncDelegate)
        {
            VersionControlException exception = TryExecute(vc =>
            {
                asyncDelegate(vc);
            }, asyncDelegate.Method.DeclaringType.Name);
            try
            {
                syncDelegate(exception);
            }
            catch (Exception e)
            {
                ExceptionHelper.HandleException(e, syncDelegate.Method.DeclaringType.Name);
            }
        }

        internal void ExecuteSync(IAsyncOperation operation)
        {
            ExecuteSync(versionControl => operation.ExecuteAsync(versionControl),
                (exception) => operation.ExecuteSync(exception));
        }

        /// <summary>
        /// The completion's result is captured and returned; it stays default(T) when the
        /// completion throws.
        /// </summary>
        internal T ExecuteSync<T>(Operations.IAsyncOperationGeneric<T> operation)
        {
            T retval = default(T);
            ExecuteSync(versionControl => operation.ExecuteAsync(versionControl),
                (exception) => retval = operation.ExecuteSyncGeneric(exception));
            return retval;
        }

        #endregion Internal operation and events

        #region Version control backend management

        /// <summary>
        /// Hands out the most recently freed backend if it is still connected. A disconnected one
        /// is dropped from the pool but stays in m_AllVersionControl. Otherwise a clone of the
        /// first backend is initialized with up to ten tries. The returned backend is outside the
        /// pool until FreeVersionControl takes it back.
        /// </summary>
        private IVersionControl AllocVersionControl()
        {
            IVersionControl versionControl = null;

            lock (m_VersionControlPool)
            {
                if (m_VersionControlPool.Count > 0)
                {
                    // Taken from the end of the list, so the most recently freed backend is reused
                    // first.
                    versionControl = m_VersionControlPool[m_VersionControlPool.Count - 1];
                    m_VersionControlPool.RemoveAt(m_VersionControlPool.Count - 1);

                    if (versionControl.IsConnected())
                    {
                        return versionControl;
                    }
                    else if (!FileAccess.Instance.IsBuildExternal)
                    {
                        ToolFramework.Instance.MessageService.PostWarningMessage("Version Control: Connection lost, reconnecting...");
                    }
                }
            }

            // Entry 0 is the backend built by the latest Reset.
            lock (m_AllVersionControl)
                versionControl = m_AllVersionControl[0].Clone();

            bool initSucceed = false;
            for (int retry=0; retry < Constants.RetryCount && !initSucceed; retry++)
            {
                initSucceed = versionControl.Initialize();
                if (!initSucceed)
                {
                    if (!FileAccess.Instance.IsBuildExternal)
                    {
                        ToolFramework.Instance.MessageService.PostWarningMessage("Version Control: Connection failed, retrying in 1 second...");
                    }
                    // Sleeps on the calling thread, which is the UI thread for synchronous
                    // operations.
                    Thread.Sleep(Constants.RetryTimeoutMs);
                }
            }

            if (!initSucceed)
            {
                // After ten failures, version control is switched off in the configuration and a
                // no-op backend is returned. Reset then disposes every backend and builds a new
                // first one, and this fallback is added after it.
                ToolFramework.Instance.Configuration.UseP4 = false;
                versionControl = new NullVersionControl();

                Reset();

                System.Windows.Forms.MessageBox.Show("Connection to version control lost. Check your connection status or configuration!",
                    "Version control connection failed",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);

                ToolFramework.Instance.MessageService.PostErrorMessage("Failed 10 times to connect version control. Check your connection or configuration.");
            }

            lock (m_AllVersionControl)
                m_AllVersionControl.Add(versionControl);
            return versionControl;
        }

        /// <summary>
        /// A null backend is ignored, since allocation may have thrown before one was assigned.
        /// Every backend goes back to the pool without a connection check; AllocVersionControl
        /// checks it when it next hands it out.
        /// </summary>
        private void FreeVersionControl(IVersionControl versionControl)
        {
            if (versionControl == null)
                return;

            lock (m_VersionControlPool)
            {
                m_VersionControlPool.Add(versionControl);
            }
        }

        /// <summary>
        /// Entities with a file name take their status and rights from the cache; entities without
        /// one are set to Unknown. Each controller then raises its refreshed notification once.
        /// Runs in Update after RefreshStatus, or on the caller's thread after a revert.
        /// </summary>
        private void VersionControlPlugin_OnRefreshStatus(object sender, StatusRefreshedEventArgs e)
        {
            foreach (EntityController controller in EntityController.AllControllers)
            {
                foreach (Entity entity in controller.Objects.Values)
                {
                    if (string.IsNullOrEmpty(entity.FileName))
                    {
                        entity.VersionControlStatus = FileStatus.Unknown;
                    }
                    else
                    {
                        RefreshEntityStatusFromCache(entity);
                    }
                }

                controller.ThrowObjectsRefreshed();
            }
        }

        #endregion Version control backend management

        #region GUI Update
        /// <summary>
        /// Suppressed in external builds; the message includes the stack trace.
        /// </summary>
        private void LogVersionControlException(VersionControlException exception, string actionName)
        {
            if (!FileAccess.Instance.IsBuildExternal)
            {
                ToolFramework.Instance.MessageService.PostErrorMessage("Version Control: An exception has been thrown during " +
                    actionName + ": " + exception.Message + "\n\nStack Trace:\n" + exception.StackTrace);
            }
        }

        private void OnRefreshStatusButtonClick(object sender, EventArgs e)
        {
            RefreshAllStatus();
        }

        /// <summary>
        /// Raised only when subscribers exist.
        /// </summary>
        internal void ThrowEntityCheckedOutEvent(EntityCheckedOutEventArgs args)
        {
            if (EntityCheckedOutEvent != null)
                EntityCheckedOutEvent(this, args);
        }

        /// <summary>
        /// Raised only when subscribers exist.
        /// </summary>
        public void ThrowEditableObjectsStatusRefreshedEvent(EditableObjectsStatusRefreshedEventArgs args)
        {
            if (ObjectsStatusRefreshedEvent != null)
                ObjectsStatusRefreshedEvent(this, args);
        }

        #endregion GUI Update

        #region Update

        /// <summary>
        /// Drains the queue into the snapshot before running anything, so delegates queued while
        /// this runs wait for the next tick. Exceptions are swallowed, so one failing delegate does
        /// not stop the rest.
        /// </summary>
        public void Update(double currentTime, float deltaTime)
        {
            m_ExecutingUiThreadDelegates.Clear();
            UIThreadDelegate del = null;
            while(m_UiThreadDelegates.TryDequeue(out del))
            {
                m_ExecutingUiThreadDelegates.Add(del);
            }

            foreach (UIThreadDelegate uiDelegate in m_ExecutingUiThreadDelegates)
            {
                try
                {
                    uiDelegate();
                }
                catch (System.Exception)
                {
                    //do nothing
                }
            }
        }
        #endregion Update

        #region Workspace health checker functions

        /// <summary>
        /// The pool is read under its lock, and backends currently allocated to an operation are
        /// not considered. A fully busy pool therefore reports no connection.
        /// </summary>
        public bool HasEstablishedConnection()
        {
            lock (m_VersionControlPool)
            {
                if (m_VersionControlPool.Count > 0)
                {
                    foreach (IVersionControl vc in m_VersionControlPool)
                    {
                        // The no-op fallback backend does not count as a connection, even if it
                        // reports itself connected.
                        if (vc.IsConnected() && !(vc is NullVersionControl))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// A literal IP address is used as given; otherwise the first DNS address is used. Only a
        /// successful ping returns true. Every other path, including a host that resolves but does
        /// not answer, ends with the "does not exists" error.
        /// </summary>
        public bool IsVersionControlServerAvailable(string serverPath)
        {
            IPAddress serverIP = null;

            IPAddress.TryParse(serverPath, out serverIP);

            if (serverIP == null)
            {
                try
                {
                    serverIP = Dns.GetHostAddresses(serverPath).FirstOrDefault();
                }
                catch (Exception hostErr)
                {
                    ToolFramework.Instance.MessageService.PostErrorMessage(String.Format("Can't get IP from the host {0}.\nError: {1}", serverPath, hostErr.Message));
                }
            }

            if (serverIP != null)
            {
                try
                {
                    PingReply ping = new Ping().Send(serverIP);
                    if (ping != null && ping.Status == IPStatus.Success)
                    {
                        return true;
                    }
                }
                catch (Exception pingErr)
                {
                    ToolFramework.Instance.MessageService.PostErrorMessage(String.Format("Can't get server status from the host {0}.\nError: {1}", serverPath, pingErr.Message));
                }
            }

            ToolFramework.Instance.MessageService.PostErrorMessage(String.Format("Host {0} with IP {1} does not exists.", serverPath, serverIP));

            return false;
        }

        /// <summary>
        /// Reverts open files whose status is neither Open nor InSync. It relies on
        /// RetrieveFileStatus returning one status per path in the same order as openFiles, which
        /// holds because those statuses are read back from the cache for each path.
        /// </summary>
        public List<Path> RevertFilesOutOfSync()
        {
            // GetOpenFiles returns an empty list on failure, so nothing is reverted then.
            List<Path> openFiles = GetOpenFiles();
            List<FileStatus> openFilesStatus = RetrieveFileStatus(openFiles);
            int index = 0;
            List<Path> revert = new List<Path>();

            foreach (FileStatus status in openFilesStatus)
            {
                if (status != FileStatus.Open && status != FileStatus.InSync)
                {
                    revert.Add(openFiles[index]);
                }

                ++index;
            }

            RevertFiles(revert);
            return revert;
        }


        #endregion Workspace health checker functions

        #region Changelist management

        public void GetActiveConfigurationAndCallback(Action<BelraLor.VersionControl.Configuration> del)
        {
            // Changelist methods follow one pattern: the callback variants queue their completion
            // for Update, and the Sync variants run on the caller and return the operation's
            // result.
            ExecuteAsync(new Operations.GetConfigurationOperation(del));
        }

        public BelraLor.VersionControl.Configuration GetActiveConfigurationSync()
        {
            // Passing null for the callback makes the operation only return its result.
            return ExecuteSync(new Operations.GetConfigurationOperation(null));
        }

        public void GetPendingChangelistAndCallback(int changelistId, GetChangelistDelegate del)
        {
            ExecuteAsync(new Operations.GetPendingChangelistOperation(changelistId, del));
        }

        public Changelist GetPendingChangelistSync(int changelistId)
        {
            // The null-conditional yields null when the operation produced no result, including
            // when its completion threw.
            return ExecuteSync(new Operations.GetPendingChangelistOperation(changelistId, null))?.Changelist;
        }

        public void GetOrCreatePendingChangelistAndCallback(string changelistDescription, GetChangelistDelegate del)
        {
            ExecuteAsync(new Operations.GetOrCreatePendingChangelistOperation(changelistDescription, del));
        }

        public Changelist GetOrCreatePendingChangelistSync(string changelistDescription)
        {
            return ExecuteSync(new Operations.GetOrCreatePendingChangelistOperation(changelistDescription, (GetChangelistDelegate)null))?.Changelist;
        }

        public void GetOrCreatePendingChangelistAndCallback(int changelistId, string changelistDescription, GetChangelistDelegate del)
        {
            ExecuteAsync(new Operations.GetOrCreatePendingChangelistOperation(changelistId, changelistDescription, del));
        }

        public Changelist GetOrCreatePendingChangelistSync(int changelistId, string changelistDescription)
        {
            return ExecuteSync(new Operations.GetOrCreatePendingChangelistOperation(changelistId, changelistDescription, (GetChangelistDelegate)null))?.Changelist;
        }

        public void CreatePendingChangelistAndCallback(string changelistDescription,
            GetChangelistDelegate del)
        {
            ExecuteAsync(new Operations.CreatePendingChangelistOperation(changelistDescription, del));
        }

        public Changelist CreatePendingChangelistSync(string changelistDescription)
        {
            return ExecuteSync(new Operations.CreatePendingChangelistOperation(changelistDescription, null))?.Changelist;
        }

        public void GetPendingChangelistsAndCallback(GetChangelistsDelegate del)
        {
            ExecuteAsync(new Operations.GetPendingChangelistsOperation(null, del));
        }

        public List<Changelist> GetPendingChangelistsSync()
        {
            return ExecuteSync(new Operations.GetPendingChangelistsOperation(null, null))?.Changelists;
        }

        public void GetPendingChangelistsAndCallback(ICollection<Path> files, GetChangelistsDelegate del)
        {
            ExecuteAsync(new Operations.GetPendingChangelistsOperation(files, del));
        }

        public List<Changelist> GetPendingChangelistsSync(ICollection<Path> files)
        {
            return ExecuteSync(new Operations.GetPendingChangelistsOperation(files, null))?.Changelists;
        }

        public void DescribeChangelistsAndCallback(HashSet<int> changelistIds, GetChangelistsDelegate del)
        {
            ExecuteAsync(new Operations.DescribeChangelistsOperation(changelistIds, del));
        }

        public List<Changelist> DescribeChangelistsSync(HashSet<int> changelistIds)
        {
            return ExecuteSync(new Operations.DescribeChangelistsOperation(changelistIds, null))?.Changelists;
        }

        public void DeleteChangelistsAndCallback(HashSet<int> changelistIds, Action del)
        {
            ExecuteAsync(new Operations.DeletePendingChangelistsCommand(changelistIds, del));
        }

        /// <summary>
        /// The operation's result is discarded.
        /// </summary>
        public void DeleteChangelistsSync(HashSet<int> changelistIds)
        {
            ExecuteSync<object>(new Operations.DeletePendingChangelistsCommand(changelistIds, null));
        }

        public void RenamePendingChangelistAndCallback(int changelistId, string newDescription, Action<bool> del)
        {
            ExecuteAsync(new Operations.RenamePendingChangelistOperation(changelistId, newDescription, del));
        }

        public bool RenamePendingChangelistSync(int changelistId, string newDescription)
        {
            return ExecuteSync(new Operations.RenamePendingChangelistOperation(changelistId, newDescription, null));
        }

        public void SubmitPendingChangelistAndCallback(int changelistId, Action<List<Path>> del)
        {
            ExecuteAsync(new Operations.SubmitPendingChangelistOperation(changelistId, del));
        }

        public List<Path> SubmitPendingChangelistSync(int changelistId, string newDescription)
        {
            return ExecuteSync(new Operations.SubmitPendingChangelistOperation(changelistId, null));
        }

        public void GetOpenedFilesAndCallback(
            int changelistId,
            GetChangelistsFilesDelegate del)
        {
            ExecuteAsync(new Operations.GetOpenedFilesOperation(GameDataPath, changelistId, del));
        }

        public List<Path> GetOpenedFilesSync(int changelistId)
        {
            return ExecuteSync(new Operations.GetOpenedFilesOperation(GameDataPath, changelistId, (GetChangelistsFilesDelegate)null))?.ChangelistsFiles;
        }

        public void GetOpenedFilesAndCallback(
            GetChangelistsFilesDelegate del)
        {
            ExecuteAsync(new Operations.GetOpenedFilesOperation(GameDataPath, del));
        }

        public List<Path> GetOpenedFilesSync()
        {
            return ExecuteSync(new Operations.GetOpenedFilesOperation(GameDataPath, (GetChangelistsFilesDelegate)null))?.ChangelistsFiles;
        }

        public void MoveFilesToChangelistAndCallback(ICollection<Path> files, int changelistId,
            GetChangelistsFilesDelegate del)
        {
            ExecuteAsync(new Operations.MoveFilesToChangelistOperation(files, changelistId, del));
        }

        public List<Path> MoveFilesToChangelistSync(ICollection<Path> files, int changelistId)
        {
            return ExecuteSync(new Operations.MoveFilesToChangelistOperation(files, changelistId, null))?.ChangelistsFiles;
        }

        public void LockFilesAndCallback(ICollection<Path> files, Action<List<Path>> del)
        {
            // The same lock operation also unlocks: true locks the files, false unlocks them.
            ExecuteAsync(new Operations.LockFilesOperation(files, true, del));
        }

        public List<Path> LockFilesSync(ICollection<Path> files, int changelistId)
        {
            return ExecuteSync(new Operations.LockFilesOperation(files, true, null));
        }

        public void UnlockFilesAndCallback(ICollection<Path> files, Action<List<Path>> del)
        {
            ExecuteAsync(new Operations.LockFilesOperation(files, false, del));
        }

        public List<Path> UnlockFilesSync(ICollection<Path> files, int changelistId)
        {
            return ExecuteSync(new Operations.LockFilesOperation(files, false, null));
        }
        public void RevertUnchangedFilesAndCallback(ICollection<Path> files, Action<List<Path>> del)
        {
            // Runs through the operation pipeline, unlike RevertUnchangedFiles, which calls the
            // backend directly and updates the cache.
            ExecuteAsync(new Operations.RevertUnchangedFilesOperation(files, del));
        }

        public List<Path> RevertUnchangedFilesSync(ICollection<Path> files, int changelistId)
        {
            return ExecuteSync(new Operations.RevertUnchangedFilesOperation(files, null));
        }

        #endregion Changelist management
    }
}
