using System.Collections.Generic;

// Stand-in for the game's tag definitions (eoc tag manager): each tag's name and the numbers of the
// categories it belongs to. Empty unless the host (or a test) fills it.
namespace eoc
{
    public class TagRecord
    {
        public string Name;
        public List<int> Categories = new List<int>();
    }

    public static class TagManager
    {
        public static readonly List<TagRecord> Tags = new List<TagRecord>();
    }
}
