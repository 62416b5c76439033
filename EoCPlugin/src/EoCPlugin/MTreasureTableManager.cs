using System.Collections.Generic;

namespace EoCPlugin
{
    /// <summary>
    /// The names of the treasure tables the game's stats define (the journal editor offers them
    /// as choices and checks imported names against them).
    /// </summary>
    public static class MTreasureTableManager
    {
        /// <summary>
        /// Adds every treasure table name, sorted, to names (names already there stay).
        /// </summary>
        public static void FetchTreasureTables(ICollection<string> names)
        {
            List<string> all = new List<string>(eoc.TreasureTableManager.Tables.Keys);
            all.Sort(System.StringComparer.OrdinalIgnoreCase);
            foreach (string name in all)
            {
                if (!names.Contains(name))
                    names.Add(name);
            }
        }
    }

    /// <summary>
    /// The names of the item combinations (recipes) the game's stats define.
    /// </summary>
    public static class MItemCombinationManager
    {
        /// <summary>
        /// Adds every item combination name, sorted, to names (names already there stay).
        /// </summary>
        public static void FetchItemCombinations(ICollection<string> names)
        {
            List<string> all = new List<string>(eoc.ItemCombinationManager.Combinations.Keys);
            all.Sort(System.StringComparer.OrdinalIgnoreCase);
            foreach (string name in all)
            {
                if (!names.Contains(name))
                    names.Add(name);
            }
        }
    }
}
