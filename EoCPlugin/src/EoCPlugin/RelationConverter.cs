/*
 * Converts between relation names and their numeric scores, and picks a display color for a score.
 * A static table, filled once by the static constructor, maps Hostile to 0, Neutral to 50 and Ally
 * to 100. Scores map back to names, and to colors, through the same bands, so each table value
 * maps back to its own name.
 */
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

namespace EoCPlugin
{
    public class RelationConverter
    {
        private const string Hostile = "Hostile";
        private const string Neutral = "Neutral";
        private const string Ally = "Ally";
        private static readonly Dictionary<string, int> m_Relations = new Dictionary<string, int>();

        public static IEnumerable<string> Keys => m_Relations.Keys.ToList();

        public static string GetDefaultKey() => Neutral;

        public static int ConvertRelation(string relation)
        {
            int value;
            // A null or unknown name falls back to the Neutral score, so "Friend" yields 50.
            return relation != null && m_Relations.TryGetValue(relation, out value) ? value : m_Relations[Neutral];
        }

        public static string ConvertRelation(int relation)
        {
            // Below 25 is Hostile, above 75 is Ally, and 25 through 75 inclusive is Neutral; for
            // example, 25 gives Neutral.
            if (relation < 25)
            {
                return Hostile;
            }
            if (relation > 75)
            {
                return Ally;
            }

            return Neutral;
        }

        public static Color GetRelationColor(int relation)
        {
            // Uses the same 25/75 bands as the name conversion, so the color and the name agree
            // for any score.
            if (relation < 25)
            {
                return Color.FromArgb(51, 31, 25); // red
            }
            if (relation > 75)
            {
                return Color.FromArgb(31, 51, 25); // green
            }

            return Color.FromArgb(109, 91, 36); // yellow
        }

        public IEnumerable<int> GetRelationValues() => m_Relations.Values.ToList();

        static RelationConverter()
        {
            m_Relations[Hostile] = 0;
            m_Relations[Neutral] = 50;
            m_Relations[Ally] = 100;
        }
    }
}
