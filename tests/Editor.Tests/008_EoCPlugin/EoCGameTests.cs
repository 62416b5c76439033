using System;
using System.Collections.Generic;
using AlnoTix;
using EoCPlugin;
using EoCPluginCSharp;
using Xunit;

namespace Editor.Tests
{
    // The hub registers itself as the framework's one game, so these run one at a time on one hub.
    [CollectionDefinition("EoC game", DisableParallelization = true)]
    public class EoCGameCollection { }

    [Collection("EoC game")]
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

        private static EoCPluginClass Game
        {
            get
            {
                if (s_Game == null)
                    s_Game = (ToolFramework.Instance.Game as EoCPluginClass) ?? new EoCPluginClass();
                return s_Game;
            }
        }

        [Fact]
        public void GamePlugins_GetSessionLoadAndUnloadOfEachModule()
        {
            EoCPluginClass game = Game;
            Assert.Same(game, ToolFramework.Instance.Game);
            SessionPlugin plugin = new SessionPlugin();

            game.LoadModule("ModA");
            game.LoadModule("ModB");

            Assert.Equal(new[] { "loaded", "unloaded", "loaded" }, plugin.Log);
            Assert.Equal("ModB", game.CurrentModule);
        }

        [Fact]
        public void LevelLoading_IsBlockedForBuildsButChangeLevelStillLoads()
        {
            EoCPluginClass game = Game;
            List<string> events = new List<string>();
            EventHandler loaded = (s, e) => events.Add("level " + game.CurrentLevel);
            EventHandler idle = (s, e) => events.Add("idle");
            EventHandler unloaded = (s, e) => events.Add("unload " + game.CurrentLevel);
            game.LevelLoaded += loaded;
            game.ServerIdle += idle;
            game.LevelUnloaded += unloaded;
            try
            {
                game.LoadModule("ModA");
                events.Clear();
                game.CanLoadLevel = false;
                Assert.False(game.LoadLevel("Arena"));
                Assert.Empty(events);

                Assert.True(game.ChangeLevel("Arena"));
                game.CanLoadLevel = true;
                Assert.True(game.LoadLevel("Town"));

                Assert.Equal(new[] { "level Arena", "idle", "unload Arena", "level Town", "idle" }, events);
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
