// Stand-in for the running game's journal manager: asked to reload, the game reads the quest,
// marker, recipe, secret and mystery definitions from the journal files again. The stand-in keeps
// no journal; it counts the reloads so the editor's request can be seen.
namespace eoc
{
    public static class JournalManager
    {
        public static int ReloadCount { get; private set; }

        public static bool Reload()
        {
            ReloadCount++;
            return true;
        }
    }
}
