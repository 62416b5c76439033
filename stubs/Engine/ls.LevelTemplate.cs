// Stand-in for the engine type ls::LevelTemplate (a sub-level placed in a level): its flags.
namespace ls
{
    public unsafe struct LevelTemplate
    {
        public GameObjectTemplate Base;
        public bool Persistent;
        public bool IsStartingActive;
        public FixedString SubLevelName;
    }
}
