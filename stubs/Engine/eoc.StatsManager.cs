// Stand-in for the game's stats manager once the stats of the loaded mods are read: every stats
// object with its name, its stats type (Weapon, SkillData, Character, ...) and the mod that
// defines it. The host fills the list; the editor only reads it.
using System.Collections.Generic;

namespace eoc
{
    public class StatsObjectRecord
    {
        public string Name;
        public string Type;
        public string ModName;
    }

    public static class StatsManager
    {
        public static readonly List<StatsObjectRecord> Objects = new List<StatsObjectRecord>();
    }
}
