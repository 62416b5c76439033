// Stand-in for the game's treasure and experience data as the engine holds it once the stats are
// loaded: named treasure tables whose entries are items, gold or other tables, and the experience
// a character of each level gives. The host fills these; the editor only reads them.
using System.Collections.Generic;

namespace eoc
{
    public class TreasureTableEntry
    {
        /// <summary>Item stats name, or the name of another table when IsSubTable.</summary>
        public string Name;
        /// <summary>Relative chance against the other entries of the table.</summary>
        public int Frequency = 1;
        /// <summary>Gold given, or the item's value.</summary>
        public int Value;
        public bool IsGold;
        public bool IsSubTable;
        public string Rarity = "Common";
    }

    public class TreasureTable
    {
        public string Name;
        /// <summary>How many entries one drop of the table rolls.</summary>
        public int DropCount = 1;
        public List<TreasureTableEntry> Entries = new List<TreasureTableEntry>();
    }

    public static class TreasureTableManager
    {
        public static readonly Dictionary<string, TreasureTable> Tables = new Dictionary<string, TreasureTable>();

        public static TreasureTable GetTable(string name)
        {
            TreasureTable table;
            return name != null && Tables.TryGetValue(name, out table) ? table : null;
        }
    }

    public static class ExperienceTable
    {
        /// <summary>Index n: experience needed to go from level n+1 to level n+2.</summary>
        public static readonly List<int> ExperienceToNextLevel = new List<int>();
        /// <summary>Index n: experience a character of level n+1 gives when killed.</summary>
        public static readonly List<int> CharacterExperience = new List<int>();

        public static int GetExperienceToNextLevel(int level)
        {
            return level >= 1 && level <= ExperienceToNextLevel.Count ? ExperienceToNextLevel[level - 1] : 0;
        }

        public static int GetCharacterExperience(int level)
        {
            return level >= 1 && level <= CharacterExperience.Count ? CharacterExperience[level - 1] : 0;
        }
    }
}
