using AlnoTix;

namespace DortaLor
{
    /// <summary>
    /// The level the game has loaded.
    /// </summary>
    public class MLevelManager
    {
        private static MLevelManager s_Instance;

        public static MLevelManager Instance
        {
            get
            {
                if (s_Instance == null)
                    s_Instance = new MLevelManager();
                return s_Instance;
            }
        }

        /// <summary>
        /// True while a level is loaded.
        /// </summary>
        public bool HasActiveLevel()
        {
            IGame game = ToolFramework.Instance.Game;
            return game != null && !string.IsNullOrEmpty(game.CurrentLevel);
        }
    }
}
