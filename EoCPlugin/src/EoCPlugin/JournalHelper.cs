using AlnoTix;

namespace EoCPlugin
{
    /// <summary>
    /// The journal editor's link to the running game.
    /// </summary>
    public static class JournalHelper
    {
        /// <summary>
        /// Makes the game read its journal definitions (quests, markers, recipes, secrets,
        /// mysteries) from the journal files again, so saved edits show without a restart.
        /// </summary>
        public static bool ReloadJournal()
        {
            bool reloaded = eoc.JournalManager.Reload();
            if (ToolFramework.Instance.MessageService != null)
            {
                if (reloaded)
                    ToolFramework.Instance.MessageService.PostInfoMessage("Journal reloaded in the game.");
                else
                    ToolFramework.Instance.MessageService.PostErrorMessage("The game could not reload the journal.");
            }
            return reloaded;
        }
    }
}
