// Stand-in for the game's item combinations (crafting recipes) as the engine holds them once the
// stats are loaded: each combination has a unique name and the ingredients and results it
// uses. The host fills the list; the editor only reads it.
using System.Collections.Generic;

namespace eoc
{
    public class ItemCombination
    {
        public string Name;
        /// <summary>Stats or template names of the ingredients.</summary>
        public List<string> Ingredients = new List<string>();
        /// <summary>Stats or template names of the results.</summary>
        public List<string> Results = new List<string>();
    }

    public static class ItemCombinationManager
    {
        public static readonly Dictionary<string, ItemCombination> Combinations = new Dictionary<string, ItemCombination>();
    }
}
