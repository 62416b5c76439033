using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using AlnoTix;
using DortaLor;
using EoCPluginCSharp;

namespace EoCPlugin
{
    /// <summary>
    /// The levels of the active project: which levels exist, which one is loaded, loading one,
    /// and the data of the loaded level (arena settings, bounds).
    /// </summary>
    public class LevelPlugin : ILevelPlugin
    {
        private EoCPlugin.LevelData m_LevelData;

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Init()
        {
            return true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Start()
        {
            return true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Stop()
        {
            return true;
        }

        /// <summary>
        /// The data of a level that loaded is read from the level folder of the active project;
        /// the auto-save copies that folder's files from now on.
        /// </summary>
        public override void OnLevelLoaded(object sender, EventArgs e)
        {
            string level = GetCurrentLevelName();
            MModule mod = FrameworkPlugin.MModManager != null ? FrameworkPlugin.MModManager.ActiveMod : null;
            if (!string.IsNullOrEmpty(level) && mod != null)
            {
                string levelPath = new LevelObject(mod.Folder, level).ProjectPath;
                SetLevelData(new EoCPlugin.LevelData(levelPath + EoCPlugin.LevelData.FileName));
                SetAutoSaveLevelPath(levelPath.TrimEnd('\\'));
            }
        }

        public override void OnLevelUnloaded(object sender, EventArgs e)
        {
            SetLevelData(null);
            SetAutoSaveLevelPath(string.Empty);
        }

        private static void SetAutoSaveLevelPath(string levelPath)
        {
            AutoSavePlugin autoSave = ToolFramework.Instance.ServiceManagerInstance.GetService<PluginService>().GetPlugin<AutoSavePlugin>();
            if (autoSave != null)
                autoSave.SetLevelPath(levelPath);
        }

        /// <summary>
        /// The data of the loaded level; null while none is loaded.
        /// </summary>
        public EoCPlugin.LevelData GetLevelData()
        {
            return m_LevelData;
        }

        public void SetLevelData(EoCPlugin.LevelData levelData)
        {
            m_LevelData = levelData;
        }

        public string GetCurrentLevelName()
        {
            IGame game = ToolFramework.Instance.Game;
            return game != null ? game.CurrentLevel : null;
        }

        /// <summary>
        /// The level folders of the active mod; with includeDependencies also those of the mods it
        /// depends on. Each level is listed once.
        /// </summary>
        public List<string> GetAvailableLevels(bool includeDependencies)
        {
            List<string> levels = new List<string>();
            MModule mod = FrameworkPlugin.MModManager != null ? FrameworkPlugin.MModManager.ActiveMod : null;
            if (mod == null)
                return levels;
            List<MModule> mods = new List<MModule> { mod };
            if (includeDependencies)
                mods.AddRange(mod.GetDependentModules());
            foreach (MModule module in mods)
            {
                string folder = new LevelObject(module.Folder, string.Empty).ProjectPath.TrimEnd('\\');
                if (!Directory.Exists(folder))
                    continue;
                foreach (string level in Directory.GetDirectories(folder))
                {
                    string name = Path.GetFileName(level);
                    if (!levels.Contains(name))
                        levels.Add(name);
                }
            }
            return levels;
        }

        /// <summary>
        /// Loads a level of the active project (also when interactive level loading is blocked).
        /// </summary>
        public bool LoadLevel(string levelName)
        {
            EoCPluginClass game = ToolFramework.Instance.Game as EoCPluginClass;
            return game != null && game.ChangeLevel(levelName);
        }

        public override uint GetArenaPlayerCount()
        {
            return m_LevelData != null ? m_LevelData.ArenaPlayers : 0u;
        }

        public override uint GetArenaCharacterCount()
        {
            return m_LevelData != null ? m_LevelData.ArenaCharacters : 0u;
        }
    }
}
