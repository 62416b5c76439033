using System.Collections.Generic;

namespace BelraLor.Helpers
{
    public static class NextNameGeneratorHelper
    {
        /// <summary>
        /// The prefix followed by the lowest number from 1 up that makes a name not in use, e.g.
        /// "New_Stat_3" when "New_Stat_1" and "New_Stat_2" exist.
        /// </summary>
        public static string CreateNextName(IList<string> usedNames, string prefix)
        {
            var used = new HashSet<string>(usedNames ?? new List<string>());
            int number = 1;
            while (used.Contains(prefix + number))
                number++;
            return prefix + number;
        }
    }
}
