using System;
using System.Collections.Generic;
using AlnoTix;
using EoCPlugin;
using EoCPluginCSharp;
using Xunit;

namespace Editor.Tests
{
    // The hub registers itself as the framework's one game (the ToolFramework singleton), so these
    // run with the other framework tests, one at a time, on one hub.
    [Collection("AlnoTix framework")]
    public class EoCGameTests
    {
        private static EoCPluginClass s_Game;

        private class SessionPlugin : IEoCPlugin
        {
            public readonly List<string> Log = new List<string>();

            public override bool Init() { return true; }
            public override bool Start() { return true; }
            public override bool Stop() { return true; }

            public override void OnSessionLoaded(object sender, EventArgs e) { Log.Add("loaded"); }
            public override void OnSessionUnloaded(object sender, EventArgs e) { Log.Add("unloaded"); }
        }

        /// <summary>
        /// A module of the engine's, by its identifier.
        /// </summary>
        private static unsafe string NewModule()
        {
            Assert.True(new DortaLor.FrameworkPlugin().Init());
            string guid = Guid.NewGuid().ToString();
            ls.Globals.ModuleManager_CreateModule(DortaLor.FrameworkPlugin.ModManager, "Mod" + Guid.NewGuid().ToString("N"), "Adventure", guid);
            return guid;
        }

        private static EoCPluginClass Game
        {
            get
            {
                if (s_Game == null)
                    s_Game = (ToolFramework.Instance.Game as EoCPluginClass) ?? new EoCPluginClass();
                return s_Game;
            }
        }

        /// <summary>
        /// The framework forwards the hub's module and level events to its services; whatever
        /// services earlier tests left there (half set up) are swapped for an empty service
        /// manager while the test runs, so only the hub and the test's own listeners react.
        /// </summary>
        private static void WithOwnServices(Action test)
        {
            ServiceManager saved = ToolFramework.Instance.ServiceManagerInstance;
            ToolFramework.Instance.ServiceManagerInstance = new ServiceManager();
            try
            {
                test();
            }
            finally
            {
                ToolFramework.Instance.ServiceManagerInstance = saved;
            }
        }

        [Fact]
        public void GamePlugins_GetSessionLoadAndUnloadOfEachModule()
        {
            WithOwnServices(SessionLoadAndUnload);
        }

        private static void SessionLoadAndUnload()
        {
            EoCPluginClass game = Game;
            Assert.Same(game, ToolFramework.Instance.Game);
            string modA = NewModule(), modB = NewModule();
            game.LoadModule(modA);
            SessionPlugin plugin = new SessionPlugin();
            game.LoadModule(modB);
            // A module the engine doesn't have is refused.
            game.LoadModule("ModC");

            Assert.Equal(new[] { "unloaded", "loaded" }, plugin.Log);
            Assert.Equal(modB, game.CurrentModule);
        }

        [Fact]
        public void LevelLoading_IsBlockedForBuildsButChangeLevelStillLoads()
        {
            WithOwnServices(LevelLoading);
        }

        private static void LevelLoading()
        {
            EoCPluginClass game = Game;
            // Starts from no level, whatever earlier tests loaded.
            game.UnloadLevel();
            game.CanLoadLevel = true;
            List<string> events = new List<string>();
            EventHandler loaded = (s, e) => events.Add("level " + game.CurrentLevel);
            EventHandler idle = (s, e) => events.Add("idle");
            EventHandler unloaded = (s, e) => events.Add("unload " + game.CurrentLevel);
            game.LevelLoaded += loaded;
            game.ServerIdle += idle;
            game.LevelUnloaded += unloaded;
            try
            {
                game.LoadModule(NewModule());
                events.Clear();
                game.CanLoadLevel = false;
                Assert.False(game.LoadLevel("Arena"));
                Assert.Empty(events);

                Assert.True(game.ChangeLevel("Arena"));
                game.CanLoadLevel = true;
                Assert.True(game.LoadLevel("Town"));

                Assert.Equal(new[] { "level Arena", "unload Arena", "level Town" }, events);
                Assert.False(game.IsLoading());
            }
            finally
            {
                game.CanLoadLevel = true;
                game.LevelLoaded -= loaded;
                game.ServerIdle -= idle;
                game.LevelUnloaded -= unloaded;
            }
        }
    }
}
