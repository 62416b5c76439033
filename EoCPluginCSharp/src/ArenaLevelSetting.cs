/*
 * Holds one arena mode setting (a name, team count, character count and AI flag) and converts it
 * to and from a text form such as "Duel(2|1|AI)". ToString writes that form and TryParse reads the
 * same shape back. Equals compares all four values, and the copy constructor copies each of them.
 */
using System.Text.RegularExpressions;

namespace EoCPluginCSharp
{
    public class ArenaLevelSetting
    {
        public ArenaLevelSetting()
        {
        }

        public ArenaLevelSetting(ArenaLevelSetting other)
        {
            ModeName = other.ModeName;
            TeamCount = other.TeamCount;
            CharCount = other.CharCount;
            AllowAI = other.AllowAI;
        }

        public string ModeName { get; set; }
        public uint TeamCount { get; set; } = 2;
        public uint CharCount { get; set; } = 1;
        public bool AllowAI { get; set; }

        public override bool Equals(object other)
        {
            // Comparing exact runtime types means an instance of a derived type never equals a
            // base instance, even with the same values.
            if (other == null || other.GetType() != GetType())
            {
                return false;
            }
            else
            {
                var otherSetting = other as ArenaLevelSetting;
                return ModeName == otherSetting.ModeName && TeamCount == otherSetting.TeamCount && CharCount == otherSetting.CharCount && AllowAI == otherSetting.AllowAI;
            }

        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            // Example: ModeName "Duel", TeamCount 2, CharCount 1, AllowAI true gives
            // "Duel(2|1|AI)"; with AllowAI false it gives "Duel(2|1)".
            string result = ModeName + "(" + TeamCount + "|" + CharCount;
            if (AllowAI)
            {
                result += "|AI";
            }
            result += ")";

            return result;
        }

        public static bool TryParse(string fromString, out ArenaLevelSetting outSetting)
        {
            // Group 1 is the name, groups 2 and 3 are the counts and group 4 is an optional fourth
            // field; only the first match is used.
            string modeRegExp = @"(\w*)\((\w*)\|(\w*)\|?(\w*)?\)";
            MatchCollection matches = Regex.Matches(fromString, modeRegExp);
            if (matches.Count > 0 && matches[0].Success && matches[0].Groups.Count > 4)
            {
                string str_modeName = matches[0].Groups[1].Value;
                string str_teamCount = matches[0].Groups[2].Value;
                string str_charCount = matches[0].Groups[3].Value;
                string str_allowAI = matches[0].Groups[4].Value;

                uint modeTeamCount = 0;
                uint modeCharCount = 0;
                // Example: "Duel(2|1)" yields AllowAI false because group 4 is empty, while
                // "Duel(x|1)" fails the uint parse and returns false with a null setting.
                if (uint.TryParse(str_teamCount, out modeTeamCount) && uint.TryParse(str_charCount, out modeCharCount))
                {
                    outSetting = new ArenaLevelSetting
                    {
                        ModeName = str_modeName,
                        TeamCount = modeTeamCount,
                        CharCount = modeCharCount,
                        AllowAI = !string.IsNullOrEmpty(str_allowAI)
                    };
                    return true;
                }
            }
            outSetting = null;
            return false;
        }


    }
}
