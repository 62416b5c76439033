using System.IO;
using AlnoTix;
using DortaLor;
using LSFrameworkPluginCSharp;

namespace EoCPlugin
{
    /// <summary>
    /// The game's part of the project browser: its save games (the folders of the Savegames
    /// folder in the game data), which can be loaded and deleted there.
    /// </summary>
    public class BrowserPluginHelper : ProjectPluginCallbackWrapper
    {
        public static string SaveGameRoot
        {
            get { return Path.Combine(ToolFramework.Instance.GameDataPath, "Savegames"); }
        }

        public override void SetupSaveGames(EditorBrowser browser, bool showAll)
        {
            if (!Directory.Exists(SaveGameRoot))
                return;
            foreach (string saveGame in Directory.GetDirectories(SaveGameRoot))
            {
                new EditorBrowserContentItem(browser.SaveGameFolder)
                {
                    ItemName = Path.GetFileName(saveGame),
                    ItemPath = saveGame,
                    CanDelete = true,
                };
            }
        }

        /// <summary>
        /// The browser names a save game by its folder's name, which is found in the save game
        /// folder.
        /// </summary>
        public override void DeleteSaveGame(string saveGame)
        {
            saveGame = Path.Combine(SaveGameRoot, saveGame);
            if (Directory.Exists(saveGame))
                Directory.Delete(saveGame, true);
        }

        public override void LoadSaveGame(string saveGame)
        {
            EoCPluginClass game = ToolFramework.Instance.Game as EoCPluginClass;
            if (game != null)
                game.LoadSaveGame(Path.Combine(SaveGameRoot, saveGame));
        }
    }
}
