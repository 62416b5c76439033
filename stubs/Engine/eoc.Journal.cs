// Stand-in for the engine's journal definitions (namespace eoc): a quest category as the game
// defines it, the mystery actions of a quest state and their names.
namespace eoc
{
    public struct QuestCategory
    {
        public ls.FixedString CategoryID;
        public ls.TranslatedString Description;
        public int SortingPriority;
    }

    public enum EMysteryAction : byte
    {
        None = 0,
        Open = 1,
        Update = 2,
        Solve = 3,
        Fail = 4,
        Close = 5,
        Remove = 6,
    }

    public static unsafe class NativeHelpers
    {
        private static readonly System.Collections.Generic.Dictionary<EMysteryAction, System.IntPtr> s_MysteryActionNames = new System.Collections.Generic.Dictionary<EMysteryAction, System.IntPtr>();

        public static char* GetMysteryActionName(EMysteryAction action)
        {
            System.IntPtr name;
            if (!s_MysteryActionNames.TryGetValue(action, out name))
            {
                name = System.Runtime.InteropServices.Marshal.StringToHGlobalUni(action.ToString());
                s_MysteryActionNames[action] = name;
            }
            return (char*)name;
        }
    }
}
