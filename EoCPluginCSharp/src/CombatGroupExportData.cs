/*
 * Plain data for exporting a combat group: the group carries a position, a name-and-ID string and
 * a Guid-keyed dictionary of per-entity records, and each record holds level, stats, skills,
 * items, scripts, equipment and treasure. The entity constructor creates empty skill, item and
 * script collections, so callers can add to them straight away.
 */
using System;
using System.Collections.Generic;
using BelraLor;
using System.Linq;

namespace EoCPluginCSharp
{
    public class CombatGroupEntityExportData
    {
        public CombatGroupEntityExportData()
        {
            Skills = new SkillList();
            Items = new ItemList();
            Scripts = new List<string>();
        }

        public string EntityNameAndID { get; set; }
        public string EntityStats { get; set; }
        public int EntityLevel { get; set; }
        public SkillList Skills { get; set; }
        public List<string> Scripts { get; set; }
        public ItemList Items { get; set; }
        public string Equipment { get; set; }
        public string Treasure { get; set; }
    };

    public class CombatGroupExportData
    {
        public Vector3 Position { get; set; }
        public Dictionary<Guid, CombatGroupEntityExportData> Entities { get; set; }
        public string GroupNameAndID { get; set; }

        public int AverageLevel
        {
            get
            {
                // Enumerable.Average throws if the dictionary is empty. Math.Round uses
                // round-half-to-even by default, so levels 2 and 3 (average 2.5) give 2, and
                // levels 3 and 4 (average 3.5) give 4.
                return (int)Math.Round(Entities.Values.Average(x => x.EntityLevel));
            }
        }
    };
}
