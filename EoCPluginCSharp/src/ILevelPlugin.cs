/*
 * Level plugins extend the session-aware base and must report arena player and character counts.
 */
using EoCPluginCSharp;

namespace EoCPluginCSharp
{
    public abstract class ILevelPlugin : IEoCPlugin
    {
        public abstract uint GetArenaPlayerCount();
        public abstract uint GetArenaCharacterCount();
    }
}
