using System;

namespace EoCUI.TEAnalyzer
{
    /// <summary>
    /// A stats area trigger of the level: the analyzer's unit of level, gold and experience.
    /// </summary>
    public class StatTrigger
    {
        public Guid GUID { get; set; }
        public string Name { get; set; }
        public int Level { get; set; }
    }

    /// <summary>
    /// An item in the world or in a simulated drop: where it lies, what it is and what it is worth.
    /// </summary>
    public class WorldItemData
    {
        public Guid GUID { get; set; }
        public string Name { get; set; }
        public string Root { get; set; }
        public string Stat { get; set; }
        public string TriggerName { get; set; }
        public string Rarity { get; set; }
        public string Treasure { get; set; }
        public int Value { get; set; }
    }

    public class TreasureTableData
    {
        public string Name { get; set; }
        public int DropCount { get; set; }
    }

    /// <summary>
    /// One entry of a treasure table and the triggers (";"-separated) whose items drop the table.
    /// </summary>
    public class TreasureTableItemData
    {
        public string Table { get; set; }
        public string Name { get; set; }
        public string Chance { get; set; }
        public string TriggerNames { get; set; }
    }

    public class ExperienceGainsData
    {
        public Guid GUID { get; set; }
        public string Name { get; set; }
        public string Stats { get; set; }
        public string TriggerName { get; set; }
        public int Level { get; set; }
        public int Experience { get; set; }
    }

    /// <summary>
    /// One bar of a breakdown chart.
    /// </summary>
    public class ChartData
    {
        public string X { get; set; }
        public double Y { get; set; }
    }
}
