using System;

// Stand-in for the engine's look-up of the level templates placed in levels: a template of type
// "LevelTemplate" that is in a level (not a root template) shows the objects of its sub-level.
namespace ls
{
    public static unsafe partial class Globals
    {
        /// <summary>
        /// The level template placed in a level whose sub-level is the one named; null when none.
        /// </summary>
        public static LevelTemplate* LevelTemplate_FindBySubLevel(string subLevel)
        {
            if (string.IsNullOrEmpty(subLevel))
                return null;
            foreach (IntPtr pointer in s_TemplateRecords.Keys)
            {
                LevelTemplate* levelTemplate = (LevelTemplate*)pointer;
                if (Text(levelTemplate->Base.mTypeId) == "LevelTemplate" && Text(levelTemplate->Base.mLevelName).Length > 0 && Text(levelTemplate->mSubLevelName) == subLevel)
                    return levelTemplate;
            }
            return null;
        }
    }
}
