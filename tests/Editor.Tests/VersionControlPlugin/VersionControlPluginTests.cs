using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using AlnoTix;
using BelraLor.VersionControl;
using VCPlugin;
using Xunit;
using Configuration = AlnoTix.Configuration;
using FileStatus = BelraLor.FileStatus;
using Path = BelraLor.Path;

namespace Editor.Tests
{
    internal class FileEntity : Entity
    {
        readonly string m_FileName;

        public FileEntity(EntityController controller, string fileName) : base(controller)
        {
            m_FileName = fileName;
        }

        public override string FileName { get { return m_FileName; } }
    }

    /// <summary>
    /// Runs VersionControlPlugin as the program joins it: registered with the plugin service, the
    /// backend built by ToolFramework.BuildVersionControl from the configuration, its queued work
    /// driven through Update as the tick service does. With UseP4 the backend is the Perforce one
    /// over the stand-in's depot folder in a temporary directory.
    /// </summary>
    [Collection("AlnoTix framework")]
    public class VersionControlPluginTests : IDisposable
    {
        readonly string m_Root;
        readonly string m_Depot;
        readonly string m_Workspace;
        readonly string m_OldDirectory = Environment.CurrentDirectory;
        readonly string m_OldDataHome = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
        readonly Configuration m_OldConfiguration = ToolFramework.Instance.Configuration;
        readonly string m_OldGameDataPath = ToolFramework.Instance.GameDataPath;
        readonly PluginService m_PluginService;
        VersionControlPlugin m_Plugin;

        public VersionControlPluginTests()
        {
            m_Root = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "vcplugin-" + Guid.NewGuid().ToString("N"));
            m_Depot = System.IO.Path.Combine(m_Root, "depot");
            m_Workspace = System.IO.Path.Combine(m_Root, "ws");
            Directory.CreateDirectory(m_Depot);
            Directory.CreateDirectory(m_Workspace);

            // The changelist manager keeps its settings in the user's config folder; a fresh one
            // per test.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", System.IO.Path.Combine(m_Root, "data"));
            // The depot stand-in roots a new workspace at the directory it is first used from.
            Environment.CurrentDirectory = m_Workspace;
            ToolFramework.Instance.GameDataPath = m_Workspace + System.IO.Path.DirectorySeparatorChar;

            m_PluginService = ToolFramework.Instance.ServiceManagerInstance.GetService<PluginService>();
            if (m_PluginService == null)
            {
                m_PluginService = new PluginService();
                ToolFramework.Instance.ServiceManagerInstance.AddService(m_PluginService);
            }
        }

        public void Dispose()
        {
            if (m_Plugin != null)
            {
                m_PluginService.RemovePlugin(m_Plugin);
                m_Plugin.Dispose();
            }
            ToolFramework.Instance.Configuration = m_OldConfiguration;
            ToolFramework.Instance.GameDataPath = m_OldGameDataPath;
            Environment.CurrentDirectory = m_OldDirectory;
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", m_OldDataHome);
            foreach (string file in Directory.GetFiles(m_Root, "*", SearchOption.AllDirectories))
                File.SetAttributes(file, FileAttributes.Normal);
            Directory.Delete(m_Root, true);
        }

        void StartPlugin(bool useP4)
        {
            ToolFramework.Instance.Configuration = new Configuration { UseP4 = useP4, Server = m_Depot, User = "tester", Password = "pw", Workspace = "ws" };
            m_Plugin = new VersionControlPlugin();
            Assert.True(m_PluginService.AddPlugin(m_Plugin));
        }

        /// <summary>
        /// Ticks the plugin until the condition holds.
        /// </summary>
        void Pump(Func<bool> done)
        {
            var watch = Stopwatch.StartNew();
            while (!done())
            {
                Assert.True(watch.ElapsedMilliseconds < 20000, "timed out");
                m_Plugin.Update(0, 0);
                Thread.Sleep(10);
            }
        }

        Path WriteFile(string name, string content)
        {
            string file = System.IO.Path.Combine(m_Workspace, name);
            File.WriteAllText(file, content);
            return new Path(file);
        }

        static bool IsReadOnly(Path file)
        {
            return (File.GetAttributes(file.StringPath) & FileAttributes.ReadOnly) != 0;
        }

        /// <summary>
        /// The services a checkout's completion refreshes (the selection panel and the side bar),
        /// which the start registers; gives back the services used before.
        /// </summary>
        ServiceManager UseCheckoutServices()
        {
            ServiceManager oldServices = ToolFramework.Instance.ServiceManagerInstance;
            ServiceManager services = new ServiceManager();
            services.AddService(ToolFramework.Instance.MessageService);
            services.AddService(m_PluginService);
            services.AddService(new PanelService());
            services.AddService(new SideBarService());
            ToolFramework.Instance.ServiceManagerInstance = services;
            return oldServices;
        }

        [Fact]
        public void AddMoveToNewChangelistSubmitThenCheckOut()
        {
            StartPlugin(true);
            // Once connected, the plugin opens work in an editor changelist of its own.
            Pump(() => m_Plugin.CLManager.GetActiveChangelistId() > 0);
            int editorChangelist = m_Plugin.CLManager.GetActiveChangelistId();
            Assert.Equal("Default editor changelist", m_Plugin.GetPendingChangelistSync(editorChangelist).Description);

            Path level = WriteFile("level.lsx", "v1");
            Assert.Equal(new List<Path> { level }, m_Plugin.AddFiles(new[] { level }, false));
            Assert.Equal(FileStatus.Open, m_Plugin.GetFileStatusFromCache(level));

            // The unattended build's commit: the editor changelist's files go to a new changelist,
            // which is submitted.
            List<Path> opened = m_Plugin.GetOpenedFilesSync(editorChangelist);
            Assert.Equal(new List<Path> { level }, opened);
            Changelist commit = m_Plugin.CreatePendingChangelistSync("Build levels");
            Assert.True(commit.IsValid && commit.ChangelistId != editorChangelist);
            Assert.Single(m_Plugin.MoveFilesToChangelistSync(opened, commit.ChangelistId));
            Assert.Empty(m_Plugin.GetOpenedFilesSync(editorChangelist));
            Assert.Equal(opened, m_Plugin.GetOpenedFilesSync(commit.ChangelistId));

            Assert.Single(m_Plugin.SubmitPendingChangelistSync(commit.ChangelistId, null));
            Assert.Empty(m_Plugin.GetOpenedFilesSync());
            Assert.Equal(FileStatus.InSync, m_Plugin.RetrieveFileStatus(level));
            Assert.True(IsReadOnly(level));
            Assert.Single(m_Plugin.GetFileHistory(level));

            // Check out: the file opens in the editor changelist and becomes writable.
            StatusRefreshedEventArgs checkedOut = null;
            m_Plugin.CheckOutFilesAndCallback(new[] { level }, args => checkedOut = args);
            Pump(() => checkedOut != null);
            Assert.Equal(FileStatus.Open, checkedOut.RefreshedFiles[level].Status);
            Assert.Equal(FileStatus.Open, m_Plugin.GetFileStatusFromCache(level));
            Assert.False(IsReadOnly(level));
            Assert.Equal(new List<Path> { level }, m_Plugin.GetOpenedFilesSync(editorChangelist));

            // Unchanged, it goes back on revert-unchanged and is read-only again.
            Assert.Equal(new List<Path> { level }, m_Plugin.RevertUnchangedFiles(new[] { level }));
            Assert.Empty(m_Plugin.GetOpenedFilesSync());
            Assert.True(IsReadOnly(level));
        }

        [Fact]
        public void ConfigFileWithUseP4ChoosesPerforceAtStart()
        {
            // As at start: nothing has read the configuration yet; Config.xml is in the config folder.
            new Configuration { UseP4 = true, Server = m_Depot, User = "tester", Password = "pw", Workspace = "ws",
                                FileName = System.IO.Path.Combine(AlnoTix.FileAccess.ConfigFileFolder, "Config.xml") }.Save();
            ToolFramework.Instance.Configuration = null;
            m_Plugin = new VersionControlPlugin();
            Assert.True(m_PluginService.AddPlugin(m_Plugin));

            Pump(() => m_Plugin.HasEstablishedConnection());
        }

        [Fact]
        public void WithoutPerforceEveryWritableFileIsCheckedOut()
        {
            StartPlugin(false);
            Assert.False(m_Plugin.HasEstablishedConnection());

            Path level = WriteFile("level.lsx", "v1");
            StatusRefreshedEventArgs checkedOut = null;
            m_Plugin.CheckOutFilesAndCallback(new[] { level }, args => checkedOut = args);
            Pump(() => checkedOut != null);

            Assert.Equal(FileStatus.Open, checkedOut.RefreshedFiles[level].Status);
            Assert.Equal(FileStatus.Open, m_Plugin.GetFileStatusFromCache(level));
        }

        /// <summary>
        /// The selection panel's check out of an entity whose file another user's workspace holds:
        /// the failure names that user and the entity is marked as checked out by someone else.
        /// </summary>
        [Fact]
        public void CheckingOutAnEntityWhoseFileAnotherWorkspaceHasOpenNamesThatUser()
        {
            ServiceManager oldServices = UseCheckoutServices();
            var controller = new EntityController("Checkout test objects");
            var errors = new List<string>();
            EventHandler<MessageEventArgs> handler = (sender, e) => { if (e.MessageInstance.messageType == EMessageType.Error) errors.Add(e.MessageInstance.text); };
            PerforcePlugin.PerforceVersionControl other = null;
            Path level;
            FileEntity entity;
            try
            {
                StartPlugin(true);
                Pump(() => m_Plugin.CLManager.GetActiveChangelistId() > 0);
                level = WriteFile("shared.lsx", "v1");
                m_Plugin.AddFiles(new[] { level }, false);
                Changelist commit = m_Plugin.CreatePendingChangelistSync("Add level");
                m_Plugin.MoveFilesToChangelistSync(new List<Path> { level }, commit.ChangelistId);
                Assert.Single(m_Plugin.SubmitPendingChangelistSync(commit.ChangelistId, null));

                // Another user's workspace of the same depot has the file open.
                other = new PerforcePlugin.PerforceVersionControl(new PerforcePlugin.PerforceConfiguration { m_Uri = m_Depot, m_User = "other", m_Password = "pw", m_WorkSpace = "ws2" });
                Assert.True(other.Initialize());
                other.SyncFiles(new[] { level });
                Assert.Single(other.EditFiles(Changelist.s_ChangelistIdDefault, new[] { level }, false));

                entity = new FileEntity(controller, level.StringPath);
                controller.AddObject(entity, false);
                ToolFramework.Instance.MessageService.MessageAdded += handler;
                StatusRefreshedEventArgs done = null;
                m_Plugin.CheckOutEntitiesAndCallback(new[] { entity }, args => done = args);
                Pump(() => done != null);
            }
            finally
            {
                ToolFramework.Instance.MessageService.MessageAdded -= handler;
                controller.Clear();
                other?.Dispose();
                ToolFramework.Instance.ServiceManagerInstance = oldServices;
            }
            Assert.Equal(new[] { "checkout failed: Checked out by other@ws2: " + level }, errors);
            Assert.Equal(EFileRights.CheckedOutBySomeoneElse, entity.FileRights);
        }

        /// <summary>
        /// A failed operation is reported with its cause: adding a new file that another
        /// workspace has open for add exclusively.
        /// </summary>
        [Fact]
        public void AddingAFileAnotherWorkspaceHoldsExclusivelyReportsWhy()
        {
            var errors = new List<string>();
            EventHandler<MessageEventArgs> handler = (sender, e) => { if (e.MessageInstance.messageType == EMessageType.Error) errors.Add(e.MessageInstance.text); };
            StartPlugin(true);
            Pump(() => m_Plugin.CLManager.GetActiveChangelistId() > 0);
            Path level = WriteFile("new.lsx", "v1");
            using (var other = new PerforcePlugin.PerforceVersionControl(new PerforcePlugin.PerforceConfiguration { m_Uri = m_Depot, m_User = "other", m_Password = "pw", m_WorkSpace = "ws2" }))
            {
                Assert.True(other.Initialize());
                Assert.Single(other.AddFiles(Changelist.s_ChangelistIdDefault, new[] { level }, BelraLor.FileType.File, true));
                ToolFramework.Instance.MessageService.MessageAdded += handler;
                try
                {
                    Assert.Empty(m_Plugin.AddFiles(new[] { level }, false));
                }
                finally
                {
                    ToolFramework.Instance.MessageService.MessageAdded -= handler;
                }
            }
            Assert.Contains(errors, m => m.Contains("can't open exclusive file already opened by other@ws2"));
        }

        /// <summary>
        /// A submitted level loaded: once the state read after the load is known, its object is
        /// locked; the side bar's check out before an edit (SelectionSet.OpenForEdit) opens the
        /// file in the changelist and the object can be edited.
        /// </summary>
        [Fact]
        public void ObjectsOfASubmittedLevelAreLockedUntilCheckedOut()
        {
            ServiceManager oldServices = UseCheckoutServices();
            ToolFramework.Instance.ServiceManagerInstance.AddService(new CommandService());
            var controller = new EntityController("Submitted level objects");
            var others = new EntityController("Other objects of the level");
            try
            {
                StartPlugin(true);
                Pump(() => m_Plugin.CLManager.GetActiveChangelistId() > 0);
                Path level = WriteFile("level.lsx", "v1");
                m_Plugin.AddFiles(new[] { level }, false);
                Changelist setup = m_Plugin.CreatePendingChangelistSync("Setup");
                m_Plugin.MoveFilesToChangelistSync(new List<Path> { level }, setup.ChangelistId);
                Assert.Single(m_Plugin.SubmitPendingChangelistSync(setup.ChangelistId, null));
                var entity = new FileEntity(controller, level.StringPath);
                controller.AddObject(entity, false);
                var other = new FileEntity(others, level.StringPath);
                others.AddObject(other, false);
                m_PluginService.OnLevelLoaded(null, EventArgs.Empty);
                Pump(() => entity.VersionControlStatus == FileStatus.InSync);
                var selection = new SelectionSet(new List<ISelectable> { entity });
                Assert.True(selection.Locked);

                Assert.True(selection.OpenForEdit());
                Assert.False(IsReadOnly(level));
                Assert.Equal(new List<Path> { level }, m_Plugin.GetOpenedFilesSync(m_Plugin.CLManager.GetActiveChangelistId()));
                Assert.Equal(FileStatus.Open, entity.VersionControlStatus);
                // An object of another kind in the same file is open too.
                Assert.False(other.Locked);
                // Reverted, they are locked again.
                Assert.Single(m_Plugin.RevertUnchangedFiles(new[] { level }));
                Assert.True(entity.Locked && other.Locked);
            }
            finally
            {
                others.Clear();
                controller.Clear();
                ToolFramework.Instance.ServiceManagerInstance = oldServices;
            }
        }

        /// <summary>
        /// An object whose file is in neither the workspace nor the depot: refreshed, it cannot be
        /// edited and its state stays unknown; it is not shown as out of sync.
        /// </summary>
        [Fact]
        public void RefreshingAnObjectWhoseFileIsMissingLeavesItsStateUnknown()
        {
            ServiceManager oldServices = UseCheckoutServices();
            var controller = new EntityController("Missing file objects");
            try
            {
                StartPlugin(true);
                Pump(() => m_Plugin.CLManager.GetActiveChangelistId() > 0);
                var entity = new FileEntity(controller, System.IO.Path.Combine(m_Workspace, "missing.lsx"));
                controller.AddObject(entity, false);

                m_Plugin.RefreshObjects(new List<EditableObject> { entity });
                Pump(() => entity.FileRights != EFileRights.Unavailable);

                Assert.Equal(EFileRights.NotAvailable, entity.FileRights);
                Assert.Equal(FileStatus.Unknown, entity.VersionControlStatus);
            }
            finally
            {
                controller.Clear();
                ToolFramework.Instance.ServiceManagerInstance = oldServices;
            }
        }

        /// <summary>
        /// The framework asks for the plugin by its interface: the selection panel's Open For
        /// Edit..., the side bar's check out before an edit (SelectionSet.OpenForEdit) and the
        /// WinForms side bar's Checkout Current Item (its state read again: EntityController.UpdateP4Status).
        /// </summary>
        [Fact]
        public void TheFrameworkFindsThePluginByItsInterfaceToCheckOutObjects()
        {
            ServiceManager oldServices = UseCheckoutServices();
            var controller = new EntityController("Open for edit test objects");
            SelectionPanel panel = new SelectionPanel();
            try
            {
                StartPlugin(true);
                Pump(() => m_Plugin.CLManager.GetActiveChangelistId() > 0);
                Path[] files = { WriteFile("a.lsx", "v1"), WriteFile("b.lsx", "v1"), WriteFile("c.lsx", "v1") };
                m_Plugin.AddFiles(files, false);
                Changelist setup = m_Plugin.CreatePendingChangelistSync("Setup");
                m_Plugin.MoveFilesToChangelistSync(files, setup.ChangelistId);
                Assert.Equal(3, m_Plugin.SubmitPendingChangelistSync(setup.ChangelistId, null).Count);
                var entities = new List<FileEntity>();
                foreach (Path file in files)
                {
                    entities.Add(new FileEntity(controller, file.StringPath));
                    controller.AddObject(entities[entities.Count - 1], false);
                }
                Assert.Same(m_Plugin, m_PluginService.GetPlugin(typeof(VersionControlPlugin)));

                panel.Show();
                SelectionManager.Instance.Select(null, new List<ISelectable> { entities[0] }, true);
                var list = (System.Windows.Forms.ListView)panel.Controls.Find("ItemList", true)[0];
                list.SelectedIndices.Add(0);
                list.ContextMenuStrip.Items["openForEdit"].PerformClick();
                Pump(() => !IsReadOnly(files[0]));

                Assert.True(new SelectionSet(new List<ISelectable> { entities[1] }).OpenForEdit());
                Assert.False(IsReadOnly(files[1]));
                Assert.Equal(new List<Path> { files[0], files[1] }, m_Plugin.GetOpenedFilesSync(m_Plugin.CLManager.GetActiveChangelistId()));

                // The WinForms side bar's Checkout Current Item: the object shows its state again.
                using (SideBarForm sideBar = new SideBarForm())
                {
                    sideBar.MainPropertyGrid.SelectedObjects = new object[] { entities[2] };
                    ((System.Windows.Forms.ToolStripButton)typeof(SideBarForm).GetField("tsbCheckoutCurrentItem", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(sideBar)).PerformClick();
                }
                Assert.False(IsReadOnly(files[2]));
                Assert.Equal(FileStatus.Open, entities[2].VersionControlStatus);
            }
            finally
            {
                SelectionManager.Instance.DeselectAll(null, true);
                panel.Close();
                panel.Dispose();
                controller.Clear();
                ToolFramework.Instance.ServiceManagerInstance = oldServices;
            }
        }
    }
}
