using System;
using System.Collections.Generic;
using DortaLor;

namespace EoCPlugin
{
    /// <summary>
    /// The game's stats objects as the editor sees them: those of the active mod and of the mods
    /// it builds on ("including base"), read from the engine's stats manager.
    /// </summary>
    public class MStatsManager
    {
        private static MStatsManager s_Instance;

        public static MStatsManager Instance
        {
            get
            {
                if (s_Instance == null)
                    s_Instance = new MStatsManager();
                return s_Instance;
            }
        }

        /// <summary>
        /// Every stats object of one of the types (all types for null or none) in the active mod
        /// and its base mods, sorted by name; a name defined by several mods is listed once, as
        /// the mod loaded last defines it.
        /// </summary>
        public List<MStatsObject> GetStatObjectsIncludingBase(string[] statTypes)
        {
            HashSet<string> types = statTypes != null && statTypes.Length > 0 ? new HashSet<string>(statTypes, StringComparer.OrdinalIgnoreCase) : null;
            Dictionary<string, MStatsObject> byName = new Dictionary<string, MStatsObject>(StringComparer.OrdinalIgnoreCase);
            foreach (eoc.StatsObjectRecord record in VisibleRecords())
            {
                if (types == null || (record.Type != null && types.Contains(record.Type)))
                    byName[record.Name] = new MStatsObject(record.Name, record.Type, record.ModName);
            }
            List<MStatsObject> result = new List<MStatsObject>(byName.Values);
            result.Sort((a, b) => string.Compare(a.Name, b.Name, StringComparison.OrdinalIgnoreCase));
            return result;
        }

        /// <summary>
        /// The stats object of that name in the active mod or its base mods (as the mod loaded
        /// last defines it), or null.
        /// </summary>
        public MStatsObject FindStatsObjectIncludingBase(string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;
            MStatsObject found = null;
            foreach (eoc.StatsObjectRecord record in VisibleRecords())
            {
                if (string.Equals(record.Name, name, StringComparison.OrdinalIgnoreCase))
                    found = new MStatsObject(record.Name, record.Type, record.ModName);
            }
            return found;
        }

        /// <summary>
        /// The records of the active mod and its dependencies, in load order (base mods first);
        /// all records when no mod is active.
        /// </summary>
        private static IEnumerable<eoc.StatsObjectRecord> VisibleRecords()
        {
            MModule mod = FrameworkPlugin.MModManager != null ? FrameworkPlugin.MModManager.ActiveMod : null;
            if (mod == null)
                return eoc.StatsManager.Objects;

            List<string> order = new List<string>();
            foreach (MModule dependency in mod.GetDependentModules())
                order.Add(dependency.Name);
            order.Add(mod.Name);

            List<eoc.StatsObjectRecord> visible = new List<eoc.StatsObjectRecord>();
            foreach (string modName in order)
            {
                foreach (eoc.StatsObjectRecord record in eoc.StatsManager.Objects)
                {
                    if (string.Equals(record.ModName, modName, StringComparison.OrdinalIgnoreCase))
                        visible.Add(record);
                }
            }
            return visible;
        }
    }
}
