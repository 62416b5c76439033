/*
 * Runs the unattended BuildCMD against a temporary workspace. The constructor builds a service
 * manager with plugin, tick, save, menu, command and file event services, adds the framework and
 * level plugins, creates and loads a fresh module, and then unloads its level. Dispose restores
 * every global value the test changed and deletes the temporary tree. Reflection reads BuildCMD's
 * private level list and error flag, and turns the tick service by hand. The level tests follow
 * loading, probes and saving level by level; the commit tests set up a local depot with the
 * version control plugin, submit files, run a job with a commit message, and check which files
 * were reverted, submitted or deleted.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using AlnoTix;
using BelraLor.VersionControl;
using DortaLor;
using EoCPlugin;
using Glasses;
using VCPlugin;
using Xunit;
using Configuration = AlnoTix.Configuration;
using Path = BelraLor.Path;

namespace Editor.Tests
{
    /// <summary>
    /// The unattended build (BuildCMD) as the start joins it: the level, framework and
    /// version-control plugins in the plugin service, the game stand-in's level loading, the tick,
    /// save and menu services. Each test runs on a fresh BuildCMD and its own service manager.
    /// A run ends in FrameworkPlugin.Terminate, which shuts the WPF application down; WPF does not
    /// load under Mono, so reaching it shows as that load failure.
    /// </summary>
    [Collection("AlnoTix framework")]
    public class BuildCMDTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets its own temporary root; the workspace, depot and data home all
        /// live under it, so one recursive delete removes everything.
        /// </summary>
        readonly string m_Root = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "buildcmd-" + Guid.NewGuid().ToString("N"));
        readonly string m_Workspace;
        /// <summary>
        /// These framework and environment values are captured when the instance is created, and
        /// Dispose puts them back.
        /// </summary>
        readonly ServiceManager m_OldServices = ToolFramework.Instance.ServiceManagerInstance;
        readonly string m_OldGameDataPath = ToolFramework.Instance.GameDataPath;
        readonly Configuration m_OldConfiguration = ToolFramework.Instance.Configuration;
        readonly string m_OldDirectory = Environment.CurrentDirectory;
        /// <summary>
        /// StartVersionControl points this variable into the temporary root; if it was unset,
        /// restoring null removes it again.
        /// </summary>
        readonly string m_OldDataHome = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
        readonly PluginService m_Plugins = new PluginService();
        readonly SaveService m_Save = new SaveService();
        /// <summary>
        /// The framework's game is reused if it is an EoCPluginClass; otherwise a new one is made.
        /// </summary>
        readonly EoCPluginClass m_Game = (ToolFramework.Instance.Game as EoCPluginClass) ?? new EoCPluginClass();
        /// <summary>
        /// BuildCMD is created through reflection, with nonPublic set to true.
        /// </summary>
        readonly BuildCMD m_Cmd = (BuildCMD)Activator.CreateInstance(typeof(BuildCMD), true);
        VersionControlPlugin m_VC;

        public unsafe BuildCMDTests()
        {
            m_Workspace = System.IO.Path.Combine(m_Root, "ws");
            Directory.CreateDirectory(m_Workspace);
            ToolFramework.Instance.GameDataPath = m_Workspace + System.IO.Path.DirectorySeparatorChar;

            ServiceManager services = new ServiceManager();
            services.AddService(m_Plugins);
            services.AddService(new TickService());
            services.AddService(m_Save);
            MenuBarService menuBar = new MenuBarService();
            menuBar.SetMenuStrip(new System.Windows.Forms.MenuStrip());
            services.AddService(menuBar);
            // The undo and redo buttons that the command service's Start puts on the tool bar.
            CommandService commands = new CommandService();
            commands.Initialize();
            foreach (string button in new[] { "m_UndoButton", "m_RedoButton" })
                typeof(CommandService).GetField(button, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(commands, new System.Windows.Forms.ToolStripButton());
            services.AddService(commands);
            services.AddService(new FileEventService());
            // The manager becomes the framework's current one before any plugin is added.
            ToolFramework.Instance.ServiceManagerInstance = services;

            m_Plugins.AddPlugin(new FrameworkPlugin());
            m_Plugins.AddPlugin(new LevelPlugin());
            string guid = Guid.NewGuid().ToString();
            // A module is created under a new GUID, loaded by that GUID and checked to be the
            // active mod; its level is then unloaded, so every test starts with no level loaded.
            ls.Globals.ModuleManager_CreateModule(FrameworkPlugin.ModManager, "Main", "Adventure", guid);
            m_Game.LoadModule(guid);
            Assert.Equal(guid, FrameworkPlugin.MModManager.ActiveMod.GUID.ToString());
            m_Game.UnloadLevel();
        }

        public void Dispose()
        {
            // Removes the handler that the level pattern test attaches; removing a handler that
            // was never attached does nothing.
            m_Game.ClientGamePaused -= m_Cmd.AiGridActivated;
            m_Game.UnloadLevel();
            // Only the commit tests start version control.
            if (m_VC != null)
            {
                m_Plugins.RemovePlugin(m_VC);
                m_VC.Dispose();
            }
            ToolFramework.Instance.ServiceManagerInstance = m_OldServices;
            ToolFramework.Instance.GameDataPath = m_OldGameDataPath;
            ToolFramework.Instance.Configuration = m_OldConfiguration;
            Environment.CurrentDirectory = m_OldDirectory;
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", m_OldDataHome);
            // Attributes are reset first, so read-only files do not stop the recursive delete.
            foreach (string file in Directory.GetFiles(m_Root, "*", SearchOption.AllDirectories))
                File.SetAttributes(file, FileAttributes.Normal);
            Directory.Delete(m_Root, true);
        }

        List<string> Levels
        {
            // Reads BuildCMD's private list of pending levels; the tests watch entries leave it as
            // each level is processed.
            get { return (List<string>)typeof(BuildCMD).GetField("m_Levels", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(m_Cmd); }
        }

        /// <summary>
        /// Terminate's exit code is 1 when this is set, else 0.
        /// </summary>
        bool HadErrors
        {
            get { return (bool)typeof(BuildCMD).GetField("m_HadErrors", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(m_Cmd); }
        }

        /// <summary>
        /// Runs a step that should end the run: it reaches FrameworkPlugin.Terminate, whose WPF
        /// application cannot load here.
        /// </summary>
        internal static void AssertTerminates(Action step)
        {
            // Record.Exception returns null when the step completes, so a step that does not throw
            // fails here; an exception that is thrown must mention PresentationFramework.
            Exception exc = Record.Exception(step);
            Assert.NotNull(exc);
            Assert.True(exc.ToString().Contains("PresentationFramework"), exc.ToString());
        }

        /// <summary>
        /// One turn of the tick service as its Update runs it while the editor is idle (without
        /// Windows' idle check): the objects added and removed since the last turn take effect,
        /// then each object ticks (the given time after the last tick).
        /// </summary>
        internal static void Tick()
        {
            Tick(0);
        }

        internal static void Tick(float deltaTime)
        {
            TickService ticks = ToolFramework.Instance.ServiceManagerInstance.GetService<TickService>();
            // Reads the tick service's private lists by field name.
            Func<string, List<IUpdateable>> list = name => (List<IUpdateable>)typeof(TickService).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ticks);
            List<IUpdateable> objects = list("m_MyObjects");
            // Pending additions join the list before pending removals are applied; then both
            // queues are emptied.
            objects.AddRange(list("m_ObjectsToAdd"));
            list("m_ObjectsToAdd").Clear();
            list("m_ObjectsToRemove").ForEach(o => objects.Remove(o));
            list("m_ObjectsToRemove").Clear();
            // The loop runs over a snapshot, so an object that changes the list during its Update
            // does not break the loop.
            foreach (IUpdateable updateable in objects.ToList())
                updateable.Update(0, deltaTime);
        }

        /// <summary>
        /// A save task that records the level current when it runs, instead of writing anything; it
        /// always reports success.
        /// </summary>
        class RecordingSaveTask : SaveTask
        {
            readonly List<string> m_Saved;
            public RecordingSaveTask(List<string> saved) : base("level") { m_Saved = saved; }
            protected override bool Execute()
            {
                m_Saved.Add(ToolFramework.Instance.Game.CurrentLevel);
                return true;
            }
        }

        [Fact]
        public void LevelListAndJobAssignments()
        {
            // The list is split on semicolons and each entry trimmed; the trailing semicolon
            // leaves an empty last entry, and the pattern "B*" is kept as written.
            m_Cmd.SetLevels("A; B*;");
            Assert.Equal(new[] { "A", "B*", "" }, Levels);
            Assert.True(m_Cmd.HasAssignment());

            // Each of these jobs, given to a fresh command on its own, counts as an assignment.
            foreach (Action<BuildCMD> job in new Action<BuildCMD>[] { c => c.BuildStory(), c => c.BuildPortraits(), c => c.BuildEffectsData() })
            {
                BuildCMD cmd = (BuildCMD)Activator.CreateInstance(typeof(BuildCMD), true);
                job(cmd);
                Assert.True(cmd.HasAssignment());
            }
            BuildCMD probes = (BuildCMD)Activator.CreateInstance(typeof(BuildCMD), true);
            probes.BuildProbes();
            // Unlike the jobs above, BuildProbes on a fresh command leaves it without an
            // assignment.
            Assert.False(probes.HasAssignment());
        }

        [Fact]
        public void LevelPatternBuildsEachMatchingLevelAfterItsProbesThenEnds()
        {
            foreach (string level in new[] { "Act1_Town", "Act2_Camp", "Arena" })
                Directory.CreateDirectory(System.IO.Path.Combine(new LevelObject("Main", "").ProjectPath.TrimEnd('\\'), level));
            List<string> loaded = new List<string>();
            List<string> saved = new List<string>();
            // On each load, the handler records the level and queues a save task that records the
            // level current when the task runs.
            EventHandler onLoaded = (s, e) =>
            {
                loaded.Add(m_Game.CurrentLevel);
                m_Save.AddSaveTask(new RecordingSaveTask(saved));
            };
            m_Game.LevelLoaded += onLoaded;
            try
            {
                m_Cmd.SetLevels("Act*");
                m_Cmd.BuildProbes();
                m_Game.ClientGamePaused += m_Cmd.AiGridActivated;

                // Execute expands "Act*" into the two matching folders (Arena is left out) and
                // loads the first of them.
                Assert.True(m_Cmd.Execute());
                Assert.Equal(new[] { "Act1_Town", "Act2_Camp" }, Levels.OrderBy(l => l));
                Assert.Equal(Levels[0], m_Game.CurrentLevel);

                // Each level takes three ticks. For the first level, nothing is saved after two
                // ticks, and the third tick saves it and loads Act2. For the second level, one
                // save has happened after two ticks, and the third tick saves it and ends the run.
                for (int i = 0; i < 2; i++)
                {
                    // At its next frame the game pauses the loaded level's client: the build
                    // joins the tick. Its first tick starts the probes' render, the next one saves
                    // the level and loads the next one, or ends the run.
                    Tick();
                    Tick();
                    Assert.Equal(i, saved.Count);
                    if (i == 0)
                        Tick();
                    else
                        AssertTerminates(Tick);
                }

                Assert.Equal(new[] { "Act1_Town", "Act2_Camp" }, loaded.OrderBy(l => l));
                // Levels are saved in the same order in which they were loaded.
                Assert.Equal(loaded, saved);
                // Every processed level has been removed from the list.
                Assert.Empty(Levels);
            }
            finally
            {
                m_Game.LevelLoaded -= onLoaded;
            }
        }

        [Fact]
        public void LevelThatFailsToLoadIsDroppedAndTheRunEnds()
        {
            // Without the game no level loads.
            FieldInfo game = typeof(ToolFramework).GetField("m_Game", BindingFlags.NonPublic | BindingFlags.Instance);
            game.SetValue(ToolFramework.Instance, null);
            try
            {
                m_Cmd.SetLevels("Town; Arena");
                // Neither level loads, so Execute drops both and reaches Terminate.
                AssertTerminates(() => m_Cmd.Execute());
                Assert.Empty(Levels);
            }
            finally
            {
                game.SetValue(ToolFramework.Instance, m_Game);
            }
        }

        #region Commit

        /// <summary>
        /// Uses a local folder as the server, moves data home into the temporary root and the
        /// working directory into the workspace, then adds the plugin. It waits until the plugin
        /// has an active changelist, which is the editor changelist that the commit tests check.
        /// </summary>
        void StartVersionControl()
        {
            string depot = System.IO.Path.Combine(m_Root, "depot");
            Directory.CreateDirectory(depot);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", System.IO.Path.Combine(m_Root, "data"));
            Environment.CurrentDirectory = m_Workspace;
            ToolFramework.Instance.Configuration = new Configuration { UseP4 = true, Server = depot, User = "tester", Password = "pw", Workspace = "ws" };
            m_VC = new VersionControlPlugin();
            Assert.True(m_Plugins.AddPlugin(m_VC));
            Pump(() => m_VC.CLManager.GetActiveChangelistId() > 0);
        }

        /// <summary>
        /// Keeps calling the plugin's Update every 10 ms, so its pending work moves on, until the
        /// condition holds; the test fails after 20 seconds.
        /// </summary>
        void Pump(Func<bool> done)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!done())
            {
                Assert.True(watch.ElapsedMilliseconds < 20000, "timed out");
                m_VC.Update(0, 0);
                Thread.Sleep(10);
            }
        }

        Path WriteFile(string name, string content)
        {
            string file = System.IO.Path.Combine(m_Workspace, name);
            File.WriteAllText(file, content);
            return new Path(file);
        }

        /// <summary>
        /// Submits the files and checks them out again into the editor changelist.
        /// </summary>
        void SubmitAndCheckOut(params Path[] files)
        {
            // The files are added, moved into a new Setup changelist and submitted; the submit
            // must report every file. Checkout answers through a callback, so the helper pumps
            // until the callback has set the arguments.
            m_VC.AddFiles(files, false);
            Changelist setup = m_VC.CreatePendingChangelistSync("Setup");
            m_VC.MoveFilesToChangelistSync(files, setup.ChangelistId);
            Assert.Equal(files.Length, m_VC.SubmitPendingChangelistSync(setup.ChangelistId, null).Count);
            StatusRefreshedEventArgs checkedOut = null;
            m_VC.CheckOutFilesAndCallback(files, args => checkedOut = args);
            Pump(() => checkedOut != null);
        }

        [Fact]
        public void StoryJobThenCommitRevertsUnchangedAndSubmitsTheRest()
        {
            StartVersionControl();
            Path same = WriteFile("same.lsx", "v1");
            Path edited = WriteFile("edited.lsx", "v1");
            SubmitAndCheckOut(same, edited);
            // Now "edited" differs from what was submitted, "same" is unchanged, and "added" below
            // is a new file.
            File.WriteAllText(edited.StringPath, "v2");
            Path added = WriteFile("added.lsx", "new");
            m_VC.AddFiles(new[] { added }, false);
            int editorChangelist = m_VC.CLManager.GetActiveChangelistId();
            // All three files are open in the editor changelist before the job runs.
            Assert.Equal(3, m_VC.GetOpenedFilesSync(editorChangelist).Count);

            m_Cmd.BuildStory();
            // The message has surrounding spaces and quotes; the history check below expects it
            // stored as "Levels built".
            m_Cmd.SetCommitMessage(" \"Levels\" built ");
            Assert.True(m_Cmd.Execute());
            // The story job ends at its first tick; the commit follows.
            AssertTerminates(() => m_Cmd.Update(0, 0));

            Assert.Empty(m_VC.GetOpenedFilesSync());
            // The unchanged file was reverted, so its history still holds only the setup submit.
            Assert.Single(m_VC.GetFileHistory(same));
            // The edited file was submitted, which gives two revisions, and its working copy keeps
            // the new content.
            Assert.Equal(2, m_VC.GetFileHistory(edited).Count);
            Assert.Equal("v2", File.ReadAllText(edited.StringPath));
            Assert.Equal("Levels built", Assert.Single(m_VC.GetFileHistory(added)).Description);
            // No pending changelist with the commit message is left after the submit.
            Assert.DoesNotContain(m_VC.GetPendingChangelistsSync(), c => c.Description.Contains("Levels"));
            Assert.False(HadErrors);
        }

        [Fact]
        public void EffectsDataJobThenCommitWithNothingChangedDeletesTheChangelist()
        {
            StartVersionControl();
            Path same = WriteFile("same.lsx", "v1");
            SubmitAndCheckOut(same);

            m_Cmd.BuildEffectsData();
            m_Cmd.SetCommitMessage("Effects data");
            // With the effects data job, Execute itself runs through to Terminate.
            AssertTerminates(() => m_Cmd.Execute());

            Assert.True(File.Exists(ResourceManager.EffectsDataFile));
            Assert.Empty(m_VC.GetOpenedFilesSync());
            Assert.Single(m_VC.GetFileHistory(same));
            // Nothing changed, so the changelist with the commit message was removed, not
            // submitted.
            Assert.DoesNotContain(m_VC.GetPendingChangelistsSync(), c => c.Description == "Effects data");
        }

        #endregion
    }
}
