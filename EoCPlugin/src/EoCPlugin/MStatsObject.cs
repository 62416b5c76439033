namespace EoCPlugin
{
    /// <summary>
    /// A stats entry of the game (a weapon, a skill, a character...): its name, its stats type
    /// and the mod that defines it.
    /// </summary>
    public class MStatsObject
    {
        public MStatsObject(string name, string type, string modName)
        {
            Name = name;
            Type = type;
            ModName = modName;
        }

        public string Name { get; private set; }

        public string Type { get; private set; }

        public string ModName { get; private set; }
    }
}
