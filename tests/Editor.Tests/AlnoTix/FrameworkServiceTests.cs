/*
 * Drives the editor framework's services (plugins, commands, saves, auto-save, messages, side bar)
 * through recording fakes that add each hook they get to a shared list, so a test can assert the
 * exact order of calls. Tests that rely on framework-wide lookups first install a new
 * ServiceManager on the ToolFramework singleton through NewServiceManager. That singleton and its
 * settings (EditorDataPath and the auto-save values) are shared by every test, so all the tests
 * sit in one non-parallel collection, and the auto-save tests reset those settings in finally
 * blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AlnoTix;
using Xunit;

namespace Editor.Tests
{
    // Every test here uses the ToolFramework singleton (its service manager), so they run one at a time.
    [CollectionDefinition("AlnoTix framework", DisableParallelization = true)]
    public class AlnoTixFrameworkCollection { }

    /// <summary>
    /// Has no members; it lets a test look a plugin up by an interface instead of by its class.
    /// </summary>
    public interface IRecordingPlugin { }

    // A plugin that writes each hook it gets into a shared log.
    public class RecordingPlugin : IPlugin, IRecordingPlugin
    {
        /// <summary>
        /// Prefixes each log entry, so entries from several plugins can be told apart in one list.
        /// </summary>
        private readonly string m_Name;
        /// <summary>
        /// One list shared by all plugins of a test, so the order across plugins shows in a single
        /// sequence.
        /// </summary>
        private readonly List<string> m_Log;

        /// <summary>
        /// Holds the path argument of each AutoSave call; the auto-save tests compare it with the
        /// expected slot names.
        /// </summary>
        public List<string> AutoSavePaths { get; } = new List<string>();
        /// <summary>
        /// MouseDown returns this value; true claims the click, and the test expects later plugins
        /// not to see it.
        /// </summary>
        public bool HandlesMouseDown { get; set; }
        /// <summary>
        /// Defaults to true, so only a plugin explicitly set to false refuses an unload.
        /// </summary>
        public bool AllowsUnload { get; set; } = true;
        /// <summary>
        /// Runs inside OnLevelLoaded, after the log entry, so a test can act while plugins react to
        /// a load.
        /// </summary>
        public Action OnLoaded { get; set; }

        public RecordingPlugin(string name, List<string> log)
        {
            m_Name = name;
            m_Log = log;
        }

        /// <summary>
        /// Init, Start and Stop each log "name:hook" and report success.
        /// </summary>
        public override bool Init() { m_Log.Add(m_Name + ":Init"); return true; }
        public override bool Start() { m_Log.Add(m_Name + ":Start"); return true; }
        public override bool Stop() { m_Log.Add(m_Name + ":Stop"); return true; }
        public override void OnGamePaused(object sender, EventArgs e) { m_Log.Add(m_Name + ":Paused"); }
        // Overrides the older name only: the newer OnGameUnpaused fan-out must still reach it.
        public override void OnGameUnPaused(object sender, EventArgs e) { m_Log.Add(m_Name + ":Unpaused"); }
        public override void EnableUI() { m_Log.Add(m_Name + ":EnableUI"); }
        public override void DisableUI() { m_Log.Add(m_Name + ":DisableUI"); }
        /// <summary>
        /// Logs first, then runs the optional callback, so the entry is there before the callback
        /// acts.
        /// </summary>
        public override void OnLevelLoaded(object sender, EventArgs e) { m_Log.Add(m_Name + ":LevelLoaded"); OnLoaded?.Invoke(); }
        /// <summary>
        /// Logs every call whatever it returns, which lets a test see exactly which plugins were
        /// asked.
        /// </summary>
        public override bool MouseDown(object sender, MouseEventArgs e) { m_Log.Add(m_Name + ":MouseDown"); return HandlesMouseDown; }
        public override bool CanLevelUnload() { m_Log.Add(m_Name + ":CanUnload"); return AllowsUnload; }
        /// <summary>
        /// Logs nothing to the shared list; it only records the path and reports success.
        /// </summary>
        public override bool AutoSave(string path, AutoSavePlugin plugin) { AutoSavePaths.Add(path); return true; }
    }

    // An operation that sets a value on a shared box; Undo puts the old value back.
    public class SetValueOperation : IOperation
    {
        /// <summary>
        /// A one-element array, so the test and the operation share one int by reference.
        /// </summary>
        private readonly int[] m_Box;
        private readonly int m_Old;
        private readonly int m_New;

        /// <summary>
        /// The constructor applies the change itself, reading the old value before writing.
        /// Example: box {0} with new value 5 gives m_Old 0, m_New 5 and box[0] 5. Reading after the
        /// write would store 5 as the old value, and Undo would change nothing.
        /// </summary>
        public SetValueOperation(int[] box, int newValue)
        {
            m_Box = box;
            m_Old = box[0];
            m_New = newValue;
            box[0] = newValue;
        }

        /// <summary>
        /// Undo and Redo write fixed values without reading the box, so repeating either one leaves
        /// the same result.
        /// </summary>
        public override void Undo() { m_Box[0] = m_Old; }
        public override void Redo() { m_Box[0] = m_New; }
        public override void Finish() { }
        public override string Identifier => "SetValue";
    }

    /// <summary>
    /// Both Execute and Cancel log their action with Info and return Succeeds, so one flag makes a
    /// task fail either way.
    /// </summary>
    public class RecordingSaveTask : SaveTask
    {
        private readonly List<string> m_Log;
        public bool Succeeds { get; set; } = true;

        public RecordingSaveTask(string info, List<string> log) : base(info) { m_Log = log; }

        protected override bool Execute() { m_Log.Add("save " + Info); return Succeeds; }
        protected override bool Cancel() { m_Log.Add("cancel " + Info); return Succeeds; }
    }

    public class RecordingSaveHandler : SaveTaskHandler
    {
        /// <summary>
        /// Public counters that tests read after a save to see how often each kind of save ran.
        /// </summary>
        public int Saves;
        public int CleanSaves;

        public RecordingSaveHandler() : base("Layers") { }

        public override bool DoSave() { Saves++; return true; }
        public override bool DoCleanSave() { CleanSaves++; return true; }
    }

    [Collection("AlnoTix framework")]
    public class FrameworkServiceTests
    {
        /// <summary>
        /// Registers the framework's own MessageService, so services that look it up through the
        /// manager find the same instance as ToolFramework.Instance.MessageService.
        /// </summary>
        private static ServiceManager NewServiceManager()
        {
            // A fresh manager per test, installed where the framework's own code looks for services.
            ServiceManager serviceManager = new ServiceManager();
            ToolFramework.Instance.ServiceManagerInstance = serviceManager;
            serviceManager.AddService(ToolFramework.Instance.MessageService);
            return serviceManager;
        }

        [Fact]
        public void GameEvents_ReachEveryPluginInOrder_ThenTheirUi()
        {
            ServiceManager serviceManager = NewServiceManager();
            PluginService pluginService = new PluginService();
            serviceManager.AddService(pluginService);
            List<string> log = new List<string>();
            pluginService.AddPlugin(new RecordingPlugin("a", log));
            pluginService.AddPlugin(new RecordingPlugin("b", log));
            // AddPlugin already logs each Init; clearing keeps only the entries the events
            // produce.
            log.Clear();

            serviceManager.OnGamePaused(this, EventArgs.Empty);
            serviceManager.OnGameUnPaused(this, EventArgs.Empty);

            // Each event reaches every plugin in order before any plugin gets the UI hook: pause
            // is followed by EnableUI, unpause by DisableUI.
            Assert.Equal(new[] { "a:Paused", "b:Paused", "a:EnableUI", "b:EnableUI",
                                 "a:Unpaused", "b:Unpaused", "a:DisableUI", "b:DisableUI" }, log);
        }

        [Fact]
        public void PluginService_AddStartStop_FollowPluginOrder()
        {
            List<string> log = new List<string>();
            PluginService pluginService = new PluginService();
            RecordingPlugin a = new RecordingPlugin("a", log);

            Assert.True(pluginService.AddPlugin(a));
            // Adding the same instance again returns false and logs no second Init.
            Assert.False(pluginService.AddPlugin(a));
            pluginService.AddPlugin(new RecordingPlugin("b", log));
            pluginService.Start();
            pluginService.Stop();

            // Init once per plugin; Start in order; Stop removes them newest first.
            Assert.Equal(new[] { "a:Init", "b:Init", "a:Start", "b:Start", "b:Stop", "a:Stop" }, log);
            // After Stop no RecordingPlugin is found, so stopping also removed the plugins.
            Assert.Null(pluginService.GetPlugin<RecordingPlugin>());
        }

        [Fact]
        public void MouseDown_StopsAtTheFirstPluginThatHandlesIt()
        {
            ServiceManager serviceManager = NewServiceManager();
            PluginService pluginService = new PluginService();
            serviceManager.AddService(pluginService);
            List<string> log = new List<string>();
            pluginService.AddPlugin(new RecordingPlugin("a", log));
            pluginService.AddPlugin(new RecordingPlugin("b", log) { HandlesMouseDown = true });
            pluginService.AddPlugin(new RecordingPlugin("c", log));
            log.Clear();

            // "a" returns false and passes the click on; "b" returns true, so "c" is never asked.
            serviceManager.MouseDown(this, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));

            Assert.Equal(new[] { "a:MouseDown", "b:MouseDown" }, log);
        }

        [Fact]
        public void CanLevelUnload_FirstRefusingPluginWins_AndPluginsAreFoundByInterface()
        {
            List<string> log = new List<string>();
            PluginService pluginService = new PluginService();
            pluginService.AddPlugin(new RecordingPlugin("a", log));
            RecordingPlugin refusing = new RecordingPlugin("b", log) { AllowsUnload = false };
            pluginService.AddPlugin(refusing);
            pluginService.AddPlugin(new RecordingPlugin("c", log));
            log.Clear();

            // Needs no service manager; the question goes to plugins in order and stops at b's
            // refusal, so "c" is not asked.
            Assert.False(pluginService.CanLevelUnload());
            Assert.Equal(new[] { "a:CanUnload", "b:CanUnload" }, log);
            // The lookup by IRecordingPlugin returns a RecordingPlugin, so plugins are matched by
            // interface as well.
            Assert.IsType<RecordingPlugin>(pluginService.GetPlugin<IRecordingPlugin>());
        }

        [Fact]
        public void LevelLoaded_BlocksCommandsWhilePluginsReact()
        {
            ServiceManager serviceManager = NewServiceManager();
            CommandService commandService = new CommandService();
            serviceManager.AddService(commandService);
            PluginService pluginService = new PluginService();
            serviceManager.AddService(pluginService);
            List<string> log = new List<string>();
            int[] box = { 0 };
            pluginService.AddPlugin(new RecordingPlugin("a", log)
            {
                // A plugin reacting to the load must not leave an undo step behind.
                OnLoaded = () =>
                {
                    // A full start, add, stop sequence runs while the plugin handles the load.
                    commandService.StartCommand(new Command());
                    commandService.AddOperationToCurrentCommand(new SetValueOperation(box, 5));
                    commandService.StopCommand();
                }
            });

            pluginService.OnLevelLoaded(this, EventArgs.Empty);

            // No command is left active after the load.
            Assert.Null(commandService.GetCurrentActiveCommand());
            commandService.Undo();
            // Undo leaves the box at 5, the value the operation set, so no undo step was recorded
            // during the load.
            Assert.Equal(5, box[0]);
            Assert.Contains("a:LevelLoaded", log);
        }

        [Fact]
        public void ServiceManager_StartsInOrder_StopsInReverse_AndFindsServicesByType()
        {
            // Built directly, not through NewServiceManager: only the manager's own start and stop
            // order is checked here.
            ServiceManager serviceManager = new ServiceManager();
            List<string> log = new List<string>();
            PluginService first = new PluginService();
            first.AddPlugin(new RecordingPlugin("p1", log));
            PluginService second = new PluginService();
            second.AddPlugin(new RecordingPlugin("p2", log));
            serviceManager.AddService(first);
            // SaveService sits between the two plugin services; it logs nothing but lets the test
            // check lookup by type.
            serviceManager.AddService(new SaveService());
            serviceManager.AddService(second);
            log.Clear();

            serviceManager.StartServices();
            serviceManager.StopServices();

            // Services start in the order they were added and stop in reverse, seen through each
            // one's plugin.
            Assert.Equal(new[] { "p1:Start", "p2:Start", "p2:Stop", "p1:Stop" }, log);
            // With two PluginServices registered, the lookup returns the first one added.
            Assert.Same(first, serviceManager.GetService<PluginService>());
            Assert.NotNull(serviceManager.GetService<SaveService>());
            // Asking for a type that was never registered gives null.
            Assert.Null(serviceManager.GetService<CommandService>());
        }

        [Fact]
        public void SideBarService_Stops_WithoutAPanelService()
        {
            ServiceManager serviceManager = NewServiceManager();
            SideBarService sideBar = new SideBarService();
            serviceManager.AddService(sideBar);

            // No panel service holds its form, as when Start found none.
            Assert.True(sideBar.Stop());
            Assert.Null(sideBar.SidebarPanel);
        }

        [Fact]
        public void SideBarService_MenuItem_DoesNothingOnceStopHasDisposedTheForm()
        {
            ServiceManager serviceManager = NewServiceManager();
            SideBarService sideBar = new SideBarService();
            serviceManager.AddService(sideBar);
            // Stop runs first, so the click handler below is invoked afterwards; the test passes
            // only if that call throws nothing.
            Assert.True(sideBar.Stop());

            // The View menu's SideBar item (and Ctrl+B) stays after Stop; this is its click handler.
            typeof(SideBarService).GetMethod("OnMenuItemClicked", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(sideBar, new object[] { null, EventArgs.Empty });
        }

        [Fact]
        public void CommandService_UndoRedo_AndANewCommandDropsTheRedoHistory()
        {
            ServiceManager serviceManager = NewServiceManager();
            // The toolbar and shortcut services and a control scheme are in place before
            // commandService.Start runs.
            serviceManager.AddService(new ToolBarService());
            serviceManager.AddService(new ShortcutService());
            CommandService commandService = new CommandService();
            serviceManager.AddService(commandService);
            ToolFramework.Instance.CurrentControlScheme = new ControlScheme();
            commandService.Start();
            int[] box = { 0 };

            // Two commands set the box to 1 and then 2, giving two undo steps.
            foreach (int value in new[] { 1, 2 })
            {
                commandService.StartCommand(new Command());
                commandService.AddOperationToCurrentCommand(new SetValueOperation(box, value));
                commandService.StopCommand();
            }
            // A command without operations leaves no undo step.
            commandService.StartCommand(new Command());
            commandService.StopCommand();

            // The first undo gives 1, not 2, which shows the empty command added no step. A second
            // undo gives 0, and redo gives 1 again.
            commandService.Undo();
            Assert.Equal(1, box[0]);
            commandService.Undo();
            Assert.Equal(0, box[0]);
            commandService.Redo();
            Assert.Equal(1, box[0]);

            commandService.StartCommand(new Command());
            commandService.AddOperationToCurrentCommand(new SetValueOperation(box, 7));
            commandService.StopCommand();
            // The new command set 7 and dropped the redo history, so this Redo changes nothing and
            // the box stays 7.
            commandService.Redo();
            Assert.Equal(7, box[0]);
            commandService.Undo();
            // Undo goes back to 1, the value before the 7 command, not to the 2 that was undone
            // earlier.
            Assert.Equal(1, box[0]);
        }

        [Fact]
        public void SaveService_PerformsNewestFirst_AndKeepsFailedTasksQueued()
        {
            NewServiceManager();
            SaveService saveService = new SaveService();
            ToolFramework.Instance.ServiceManagerInstance.AddService(saveService);
            List<string> log = new List<string>();
            saveService.AddSaveTask(new RecordingSaveTask("level", log));
            RecordingSaveTask failing = new RecordingSaveTask("palette", log) { Succeeds = false };
            saveService.AddSaveTask(failing);

            // Tasks run newest first: palette fails but level still runs, and the overall result
            // is false.
            Assert.False(saveService.PerformSaveTasks());
            Assert.Equal(new[] { "save palette", "save level" }, log);

            log.Clear();
            failing.Succeeds = true;
            Assert.True(saveService.PerformSaveTasks());
            // The second run saves only palette: level left the queue after succeeding, while the
            // failed palette task stayed.
            Assert.Equal(new[] { "save palette" }, log);
            // Nothing is left to save, so stopping asks nothing and succeeds.
            Assert.True(saveService.Stop());
        }

        [Fact]
        public void SaveService_CancelStopsAtTheFirstTaskThatCannotCancel()
        {
            NewServiceManager();
            SaveService saveService = new SaveService();
            ToolFramework.Instance.ServiceManagerInstance.AddService(saveService);
            List<string> log = new List<string>();
            saveService.AddSaveTask(new RecordingSaveTask("first", log));
            saveService.AddSaveTask(new RecordingSaveTask("second", log) { Succeeds = false });

            // Cancelling also goes newest first; "second" cannot cancel, so "first" is never
            // asked.
            Assert.False(saveService.CancelSaveTasks());
            Assert.Equal(new[] { "cancel second" }, log);
        }

        [Fact]
        public void SaveTaskHandler_QueuesOneTask_AndSavingCleansIt()
        {
            NewServiceManager();
            SaveService saveService = new SaveService();
            ToolFramework.Instance.ServiceManagerInstance.AddService(saveService);
            RecordingSaveHandler handler = new RecordingSaveHandler();

            handler.AddSaveTask();
            // A second AddSaveTask on the same handler queues no second task; Saves ends at 1.
            handler.AddSaveTask();
            Assert.True(handler.HasSaveTask);

            Assert.True(saveService.PerformSaveTasks());
            // One perform calls DoSave once and DoCleanSave once, and the handler no longer has a
            // queued task.
            Assert.Equal(1, handler.Saves);
            Assert.Equal(1, handler.CleanSaves);
            Assert.False(handler.HasSaveTask);
            Assert.True(saveService.PerformSaveTasks());
            // With the queue empty, a further perform succeeds and calls DoSave no more.
            Assert.Equal(1, handler.Saves);
        }

        [Fact]
        public void AutoSave_EachElapsedInterval_SavesThePluginsIntoTheNextRotatingSlot()
        {
            ServiceManager serviceManager = NewServiceManager();
            PluginService pluginService = new PluginService();
            serviceManager.AddService(pluginService);
            RecordingPlugin plugin = new RecordingPlugin("a", new List<string>());
            pluginService.AddPlugin(plugin);
            AutoSavePlugin autoSave = new AutoSavePlugin();
            pluginService.AddPlugin(autoSave);
            // A unique temp folder ending in a separator, since slot folders are named by
            // appending "0" or "1" to it.
            string root = Path.Combine(Path.GetTempPath(), "autosave-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            ToolFramework.Instance.EditorDataPath = root;
            // Interval 10 with two slots, so slot names run 0, 1, 0.
            ToolFramework.Instance.AutoSaveInterval = 10;
            ToolFramework.Instance.AutoSaveCount = 2;
            try
            {
                // Five updates give three saves: 5 is too soon after 0, while 11, 22 and 33 are
                // each more than 10 after the one before, filling slots 0, 1 and then 0 again.
                autoSave.Update(0, 0);
                autoSave.Update(5, 0);
                autoSave.Update(11, 0);
                autoSave.Update(22, 0);
                autoSave.Update(33, 0);

                Assert.Equal(new[] { "0", "1", "0" }, plugin.AutoSavePaths);
                // Saving into a slot also created that slot's folder under the data path.
                Assert.True(Directory.Exists(root + "1"));
            }
            finally
            {
                // Resets the shared singleton settings so later tests do not auto-save into this
                // folder.
                ToolFramework.Instance.AutoSaveCount = 0;
                ToolFramework.Instance.EditorDataPath = string.Empty;
                if (Directory.Exists(root))
                {
                    Directory.Delete(root, true);
                }
            }
        }

        [Fact]
        public void AutoSave_OnEnteringTheGame_WithEverySlotTaken_OverwritesTheOldestSlotInTurn()
        {
            ServiceManager serviceManager = NewServiceManager();
            PluginService pluginService = new PluginService();
            serviceManager.AddService(pluginService);
            RecordingPlugin plugin = new RecordingPlugin("a", new List<string>());
            pluginService.AddPlugin(plugin);
            pluginService.AddPlugin(new AutoSavePlugin());
            string root = Path.Combine(Path.GetTempPath(), "autosave-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            ToolFramework.Instance.EditorDataPath = root;
            ToolFramework.Instance.AutoSaveCount = 2;
            ToolFramework.Instance.AutoSaveEditorToGame = true;
            // Both slots hold backups of an earlier run; slot 0 is the newer one.
            Directory.SetLastWriteTime(Directory.CreateDirectory(root + "0").FullName, DateTime.Now.AddHours(-1));
            Directory.SetLastWriteTime(Directory.CreateDirectory(root + "1").FullName, DateTime.Now.AddHours(-2));
            try
            {
                // Each pause-and-unpause round passes the game events through the manager, which
                // with AutoSaveEditorToGame set leads to one save per round.
                for (int i = 0; i < 2; i++)
                {
                    serviceManager.OnGamePaused(this, EventArgs.Empty);
                    serviceManager.OnGameUnPaused(this, EventArgs.Empty);
                }

                // The first save takes slot 1, the older one; after that slot 0 is the oldest and
                // is taken next.
                Assert.Equal(new[] { "1", "0" }, plugin.AutoSavePaths);
            }
            finally
            {
                ToolFramework.Instance.AutoSaveEditorToGame = false;
                ToolFramework.Instance.AutoSaveCount = 0;
                ToolFramework.Instance.EditorDataPath = string.Empty;
                // Deleted without a check, since the test created both slot folders itself.
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void PostedMessages_ReachTheFrameworksMessageService()
        {
            ServiceManager serviceManager = NewServiceManager();
            MessageService messageService = ToolFramework.Instance.MessageService;
            List<string> received = new List<string>();
            // Each message is recorded as its type followed by its text.
            EventHandler<MessageEventArgs> handler = (sender, e) => received.Add(e.MessageInstance.messageType + " " + e.MessageInstance.text);
            messageService.MessageAdded += handler;
            try
            {
                // The manager's lookup and the framework property reach the same service, because
                // NewServiceManager registered that instance.
                serviceManager.GetService<MessageService>().PostWarningMessage("careful");
                ToolFramework.Instance.MessageService.PostErrorMessage("broken");
            }
            finally
            {
                messageService.MessageAdded -= handler;
            }

            Assert.Equal(new[] { "Warning careful", "Error broken" }, received);
            // GetLastMessage returns the text of the latest message, here the error.
            Assert.Equal("broken", messageService.GetLastMessage());
        }

        [Fact]
        public void InteractionModeOptions_TwoModesWithSelectOptions_EachRowEditsItsOwnMode()
        {
            // As the options panel's per-type config control adds each mode's options.
            var container = new EditorFramework.Config.ViewModel.PerType.ConfigTabPerTypeContainer();
            // Two instances of the same options type, as when two interaction modes each add their
            // options.
            SelectOptions select = new SelectOptions(), wall = new SelectOptions();
            container.AddComponent(select);
            container.AddComponent(wall);

            // Both components fall under one tab, named after their type.
            var tab = container.Items.First(cfgTab => cfgTab.TabName == "SelectOptions");
            // The last "Items" descriptor belongs to the second component added; GetPropertyOwner
            // gives the instance that edit must write to.
            var wallItems = tab.GetProperties().Cast<System.ComponentModel.PropertyDescriptor>().Last(pd => pd.Name == "Items");
            wallItems.SetValue(tab.GetPropertyOwner(wallItems), false);

            Assert.False(wall.Items);
            // Only the second instance changed; the first keeps Items true.
            Assert.True(select.Items);
        }
    }
}
