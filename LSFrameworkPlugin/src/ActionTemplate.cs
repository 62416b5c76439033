namespace DortaLor
{
    /// <summary>
    /// The animation sets of an action template: the visual type's own set (its peace and skill
    /// animations) is TYPE; each weapon type has a set keyed by its weapon type number (0 and up),
    /// so TYPE lies below them.
    /// </summary>
    public static class ActionTemplate
    {
        public enum ACTION_SETS
        {
            TYPE = -1,
        }
    }
}
