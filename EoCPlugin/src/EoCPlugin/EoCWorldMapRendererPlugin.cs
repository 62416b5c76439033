/*
 * Adds a Render World Map item to the Level menu when the plugin starts. When the item is picked,
 * it asks for a PNG file name and has the engine render the current level into that file at
 * MapSize by MapSize pixels. Init and Stop do nothing and report success. Start also reports
 * success when no menu service exists, and in that case the command is simply absent.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using AlnoTix;

namespace EoCPlugin
{
    /// <summary>
    /// "Level/Render World Map...": the engine renders the loaded level from above into an image
    /// file (the level's world map).
    /// </summary>
    public class EoCWorldMapRendererPlugin : IPlugin
    {
        /// <summary>
        /// Used for both width and height, so the image is square at 2048 by 2048.
        /// </summary>
        public const int MapSize = 2048;

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Init()
        {
            return true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Start()
        {
            MenuBarService menu = ToolFramework.Instance.ServiceManagerInstance.GetService<MenuBarService>();
            if (menu != null)
                menu.AddSubMenuItem("Level", new ToolStripMenuItem("Render World Map...", null, OnRenderWorldMap));
            return true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Stop()
        {
            return true;
        }

        private void OnRenderWorldMap(object sender, EventArgs e)
        {
            IGame game = ToolFramework.Instance.Game;
            // A level must be loaded, and its name also sets the default file name: a level named
            // X gives X_WorldMap.png.
            if (game == null || string.IsNullOrEmpty(game.CurrentLevel))
            {
                MessageBox.Show("Load a level first.", "Render World Map");
                return;
            }
            using (SaveFileDialog dialog = new SaveFileDialog { Filter = "PNG image (*.png)|*.png", FileName = game.CurrentLevel + "_WorldMap.png" })
            {
                if (dialog.ShowDialog() != DialogResult.OK)
                    return;
                // Failure is reported through the message service rather than a message box; a
                // cancelled dialog renders nothing.
                if (!rf.Globals.RenderWorldMap(dialog.FileName, MapSize, MapSize))
                    ToolFramework.Instance.MessageService.PostErrorMessage("The world map could not be rendered.");
            }
        }
    }
}
