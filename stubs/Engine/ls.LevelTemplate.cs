// Stand-in for the engine type ls::LevelTemplate (a sub-level placed in a level): the sub-level
// it shows and its persistence flags, read and written through the engine's free functions.
namespace ls
{
    public unsafe struct LevelTemplate
    {
        public GameObjectTemplate Base;
        public bool mPersistent;
        public bool mIsStartingActive;
        public FixedString mSubLevelName;

        public static ScratchBuffer* GetSubLevelName(LevelTemplate* template)
        {
            return (ScratchBuffer*)template->mSubLevelName.mData;
        }

        /// <summary>
        /// Takes the first of the given character buffers as the sub-level's name.
        /// </summary>
        public static void SetSubLevelName(LevelTemplate* template, ScratchBuffer** names)
        {
            if (template != null)
                template->mSubLevelName.mData = (sbyte*)names[0];
        }

        public static bool GetPersistent(LevelTemplate* template)
        {
            return template->mPersistent;
        }

        public static void SetPersistent(LevelTemplate* template, bool value)
        {
            if (template != null)
                template->mPersistent = value;
        }

        public static bool IsStartingActive(LevelTemplate* template)
        {
            return template->mIsStartingActive;
        }

        public static void SetIsStartingActive(LevelTemplate* template, bool value)
        {
            if (template != null)
                template->mIsStartingActive = value;
        }
    }
}
