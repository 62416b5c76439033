/*
 * Builds the analyzer's data in a fixed order. InitTriggers lists the stats-area triggers, and
 * GatherPolygonData turns their bounds into rectangles and a world extent. Init then places every
 * loot-bearing entity and every character in the first rectangle that contains it, expands the
 * treasure tables and sums experience per rectangle. The private m_PolygonData list is the shared
 * state every later step reads, so each step depends on the one before, and RefreshAllData runs
 * them in that order. SimulateTreasureUIButton rolls the tables with one shared Random, and the
 * selected trigger GUIDs narrow the experience totals, the simulation and the export.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using AlnoTix;
using DortaLor;
using EoCPlugin;
using EoCUI.TEAnalyzer.VisController;
using PropertyChangedEventArgs = System.ComponentModel.PropertyChangedEventArgs;

namespace EoCUI.TEAnalyzer
{
    /// <summary>
    /// Gathers what the Treasure / Experience Analyzer shows for the loaded level: the stats
    /// triggers (minimap polygons), the items whose treasure tables drop loot, the tables
    /// themselves, the characters' experience, and a simulated roll of all treasure. Tables and
    /// experience values come from the game's data (eoc.TreasureTableManager, eoc.ExperienceTable).
    /// </summary>
    public class TEAnalyzerHelper : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// When set, ExportTabs writes the rows of all triggers instead of only the selected ones.
        /// </summary>
        public bool m_ExportAllTriggers;
        /// <summary>
        /// When set, SimulateTreasureUIButton first rebuilds everything with RefreshAllData, so the
        /// roll uses the current level state.
        /// </summary>
        public bool m_RefreshData;

        /// <summary>
        /// The rectangles that every lookup, total and export reads; Polygons holds the same
        /// objects for binding.
        /// </summary>
        private readonly List<PolygonData> m_PolygonData = new List<PolygonData>();
        /// <summary>
        /// GUIDs of the triggers picked on the minimap; an empty set means all triggers count.
        /// </summary>
        private readonly HashSet<Guid> m_SelectedTriggers = new HashSet<Guid>();
        private readonly Random m_Random = new Random();
        /// <summary>
        /// Level name recorded by InitTriggers and compared by HasLoadedCorrectLevelDataKey.
        /// </summary>
        private string m_LevelDataKey;
        private string m_MinimapTexturePath = string.Empty;
        /// <summary>
        /// Centre and size of the box around all trigger rectangles; width and height never drop
        /// below 1, and all four keep their old values when there are no triggers.
        /// </summary>
        private float m_WorldX, m_WorldZ, m_WorldWidth = 1.0f, m_WorldHeight = 1.0f;
        /// <summary>
        /// Nothing in this class assigns these, so they stay 512.
        /// </summary>
        private double m_WorldMapWidth = 512.0, m_WorldMapHeight = 512.0;

        /// <summary>
        /// These collections are cleared and refilled in place, so views bound to them stay
        /// attached.
        /// </summary>
        public ObservableCollection<StatTrigger> Triggers { get; } = new ObservableCollection<StatTrigger>();
        public ObservableCollection<PolygonData> Polygons { get; } = new ObservableCollection<PolygonData>();
        public ObservableCollection<WorldItemData> WorldItems { get; } = new ObservableCollection<WorldItemData>();
        public ObservableCollection<TreasureTableData> TreasureTables { get; } = new ObservableCollection<TreasureTableData>();
        public ObservableCollection<TreasureTableItemData> TreasureTableItems { get; } = new ObservableCollection<TreasureTableItemData>();
        public ObservableCollection<WorldItemData> SimulatedTreasure { get; } = new ObservableCollection<WorldItemData>();
        public ObservableCollection<ExperienceGainsData> ExperienceGains { get; } = new ObservableCollection<ExperienceGainsData>();
        public ObservableCollection<ChartData> GoldBreakdown { get; } = new ObservableCollection<ChartData>();
        public ObservableCollection<ChartData> ExperienceBreakdown { get; } = new ObservableCollection<ChartData>();

        public WorldItemData SelectedWorldItem { get; set; }
        public WorldItemData SelectedSimulatedTreasure { get; set; }
        public ExperienceGainsData SelectedExperienceGains { get; set; }

        /// <summary>
        /// These raise no change notice of their own; NotifyTotals announces the UI* strings built
        /// from them instead.
        /// </summary>
        public int TotalGold { get; private set; }
        public int TotalValue { get; private set; }
        public int TotalExp { get; private set; }

        public string UITotalGold { get { return "Total gold: " + TotalGold; } }
        public string UITotalValue { get { return "Total value: " + TotalValue; } }
        public string UITotalExp { get { return "Total experience: " + TotalExp; } }

        /// <summary>
        /// The experience of the selected (else all) triggers against what the highest of their
        /// levels needs to reach the next one.
        /// </summary>
        public string UITotalExpPercentage
        {
            get
            {
                // TotalExp is summed over the same selection. Example: 500 experience with a
                // highest level of 5 that needs 2000 reads "25.0% of level 5". With no triggers
                // the level is 0, and a needed value of 0 or less gives an empty string.
                int level = SelectedPolygons().Select(p => p.Level).DefaultIfEmpty(0).Max();
                int needed = eoc.ExperienceTable.GetExperienceToNextLevel(level);
                return needed > 0 ? string.Format("{0:0.0}% of level {1}", 100.0 * TotalExp / needed, level) : string.Empty;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        #region Gathering

        /// <summary>
        /// The stats area triggers of the level.
        /// </summary>
        public void InitTriggers()
        {
            // Remember which level this data belongs to before reading it.
            m_LevelDataKey = CurrentLevelKey();
            Triggers.Clear();
            foreach (MEoCTrigger trigger in EntityRegistry.Instance.RegisteredObjects.OfType<MEoCTrigger>())
            {
                // Only stats-area triggers become analyzer triggers; other trigger types are
                // ignored.
                if (trigger.TriggerType == ETriggerType.StatsArea)
                    Triggers.Add(new StatTrigger { GUID = trigger.GUID, Name = trigger.Name });
            }
        }

        /// <summary>
        /// One rectangle per stats trigger from its bounds on the X/Z plane; the world's extent is
        /// the box around them all.
        /// </summary>
        public void GatherPolygonData()
        {
            m_PolygonData.Clear();
            Polygons.Clear();
            // The extent starts inverted so that the first trigger's bounds replace it.
            float minX = float.MaxValue, minZ = float.MaxValue, maxX = float.MinValue, maxZ = float.MinValue;
            foreach (StatTrigger trigger in Triggers)
            {
                // A trigger no longer in the registry since InitTriggers is skipped and gets no
                // rectangle.
                Entity entity = EntityRegistry.Instance.GetObject(trigger.GUID);
                if (entity == null)
                    continue;
                EditableObject.Bound bound = new EditableObject.Bound();
                entity.get_Bound(ref bound);
                PolygonData polygon = new PolygonData { TriggerGUID = trigger.GUID, TriggerName = trigger.Name };
                // The corners go round the rectangle in order: min/min, max/min, max/max, min/max.
                polygon.Bounds.Add(new Point(bound.Min.X, bound.Min.Z));
                polygon.Bounds.Add(new Point(bound.Max.X, bound.Min.Z));
                polygon.Bounds.Add(new Point(bound.Max.X, bound.Max.Z));
                polygon.Bounds.Add(new Point(bound.Min.X, bound.Max.Z));
                // A trigger without area cannot hold anything: it is marked as an error.
                polygon.HasError = bound.Max.X <= bound.Min.X || bound.Max.Z <= bound.Min.Z;
                m_PolygonData.Add(polygon);
                Polygons.Add(polygon);
                minX = Math.Min(minX, bound.Min.X); maxX = Math.Max(maxX, bound.Max.X);
                minZ = Math.Min(minZ, bound.Min.Z); maxZ = Math.Max(maxZ, bound.Max.Z);
            }
            // Example: triggers spanning X from -10 to 30 with Z at 0 only give width 40, height 1
            // after clamping, and centre (10, 0).
            if (m_PolygonData.Count > 0)
            {
                m_WorldWidth = Math.Max(1.0f, maxX - minX);
                m_WorldHeight = Math.Max(1.0f, maxZ - minZ);
                m_WorldX = (minX + maxX) * 0.5f;
                m_WorldZ = (minZ + maxZ) * 0.5f;
            }
        }

        /// <summary>
        /// Reads the items, tables and experience of the level.
        /// </summary>
        public void Init()
        {
            // GatherWorldItems must run first because GatherTreasureTables reads WorldItems; both
            // need m_PolygonData from GatherPolygonData for trigger names.
            GatherWorldItems();
            GatherTreasureTables();
            GatherExperience();
        }

        public void RefreshAllData()
        {
            // Order matters: rectangles need the triggers, and placing items and characters needs
            // the rectangles.
            InitTriggers();
            GatherPolygonData();
            Init();
            // Earlier rolls belong to the previous data, so they and the gold totals are cleared;
            // GatherExperience has already recomputed TotalExp.
            SimulatedTreasure.Clear();
            GoldBreakdown.Clear();
            TotalGold = 0;
            TotalValue = 0;
            NotifyTotals();
        }

        /// <summary>
        /// Every entity with a Treasure property (a list of treasure table names) is a source of
        /// loot, wherever it lies.
        /// </summary>
        private void GatherWorldItems()
        {
            WorldItems.Clear();
            foreach (Entity entity in EntityRegistry.Instance.RegisteredObjects)
            {
                // Entities without the property, or with a null value, are skipped; an empty list
                // still yields an item whose Treasure string is empty.
                List<string> tables = GetTreasureTables(entity);
                if (tables == null)
                    continue;
                var position = entity.Position;
                // Containment is tested on X and Z only; with overlapping rectangles the first in
                // trigger order wins, and an item outside all of them gets an empty trigger name.
                PolygonData polygon = m_PolygonData.FirstOrDefault(p => p.Contains(position.X, position.Z));
                // The table names are stored joined by ';' and split again by GatherTreasureTables
                // and the simulation.
                WorldItems.Add(new WorldItemData
                {
                    GUID = entity.GUID,
                    Name = entity.Name,
                    Root = (entity as MGameObjectTemplate)?.RootTemplate,
                    Stat = GetStringProperty(entity, "Stats"),
                    TriggerName = polygon != null ? polygon.TriggerName : string.Empty,
                    Treasure = string.Join(";", tables),
                });
            }
        }

        /// <summary>
        /// The tables the world items drop, with their sub-tables, and the triggers they drop in.
        /// </summary>
        private void GatherTreasureTables()
        {
            TreasureTables.Clear();
            TreasureTableItems.Clear();
            // Maps each reachable table name to the sorted names of the triggers it drops in; only
            // names whose table exists become keys.
            Dictionary<string, SortedSet<string>> triggersOfTable = new Dictionary<string, SortedSet<string>>();
            foreach (WorldItemData item in WorldItems)
            {
                // RemoveEmptyEntries drops the empty names left by doubled or trailing separators.
                foreach (string tableName in item.Treasure.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                    CollectTable(tableName, item.TriggerName, triggersOfTable);
            }
            foreach (KeyValuePair<string, SortedSet<string>> pair in triggersOfTable)
            {
                // Every key here was found by CollectTable; the table is looked up again for its
                // drop count and entries.
                eoc.TreasureTable table = eoc.TreasureTableManager.GetTable(pair.Key);
                TreasureTables.Add(new TreasureTableData { Name = pair.Key, DropCount = table.DropCount });
                // Entries with a negative frequency count as 0, as in RollTable. Example:
                // frequencies 3, 0 and 5 give a total of 8 and chances of 37.5%, 0% and 62.5%.
                int totalFrequency = table.Entries.Sum(entry => Math.Max(0, entry.Frequency));
                foreach (eoc.TreasureTableEntry entry in table.Entries)
                {
                    TreasureTableItems.Add(new TreasureTableItemData
                    {
                        Table = pair.Key,
                        Name = entry.IsGold ? "Gold (" + entry.Value + ")" : entry.Name,
                        Chance = totalFrequency > 0 ? string.Format("{0:0.#}%", 100.0 * Math.Max(0, entry.Frequency) / totalFrequency) : "0%",
                        TriggerNames = string.Join(";", pair.Value),
                    });
                }
            }
        }

        /// <summary>
        /// Walks a table and its sub-tables depth first, adding triggerName to each visited table's
        /// set. A table seen before is walked again only when this trigger is new to it, so a table
        /// that lists itself, directly or through others, ends the walk on its second visit. Names
        /// without a table are ignored.
        /// </summary>
        private void CollectTable(string tableName, string triggerName, Dictionary<string, SortedSet<string>> triggersOfTable)
        {
            eoc.TreasureTable table = eoc.TreasureTableManager.GetTable(tableName);
            if (table == null)
                return;
            SortedSet<string> triggers;
            bool known = triggersOfTable.TryGetValue(tableName, out triggers);
            if (!known)
                triggersOfTable[tableName] = triggers = new SortedSet<string>();
            // An empty trigger name, for an item outside all triggers, is never recorded, but an
            // unseen table is still expanded for it.
            bool added = !string.IsNullOrEmpty(triggerName) && triggers.Add(triggerName);
            // A table already seen for this trigger has its sub-tables collected too.
            if (known && !added)
                return;
            foreach (eoc.TreasureTableEntry entry in table.Entries.Where(entry => entry.IsSubTable))
                CollectTable(entry.Name, triggerName, triggersOfTable);
        }

        /// <summary>
        /// The experience the characters in each stats trigger give, and the trigger's level (its
        /// highest character level).
        /// </summary>
        private void GatherExperience()
        {
            ExperienceGains.Clear();
            foreach (PolygonData polygon in m_PolygonData)
            {
                // Reset the per-rectangle sums first so that repeated calls do not add up.
                polygon.Level = 0;
                polygon.Exp = 0;
            }
            foreach (MCharacter character in EntityRegistry.Instance.RegisteredObjects.OfType<MCharacter>())
            {
                var position = character.Position;
                // Uses the same first-match placement as world items; a character outside every
                // rectangle is listed but adds to no trigger.
                PolygonData polygon = m_PolygonData.FirstOrDefault(p => p.Contains(position.X, position.Z));
                // The experience a character gives depends only on its level.
                int experience = eoc.ExperienceTable.GetCharacterExperience(character.Level);
                ExperienceGains.Add(new ExperienceGainsData
                {
                    GUID = character.GUID,
                    Name = character.Name,
                    Stats = character.Stats,
                    Level = character.Level,
                    Experience = experience,
                    TriggerName = polygon != null ? polygon.TriggerName : string.Empty,
                });
                if (polygon != null)
                {
                    // A trigger's level is the highest level among its characters, and its
                    // experience is the sum of theirs.
                    polygon.Level = Math.Max(polygon.Level, character.Level);
                    polygon.Exp += experience;
                }
            }
            foreach (PolygonData polygon in m_PolygonData)
                polygon.ExpToNextLevel = eoc.ExperienceTable.GetExperienceToNextLevel(polygon.Level);
            // Refreshes TotalExp and the experience chart for the current selection.
            UpdateSelectedPolygonTextData();
        }

        #endregion

        #region Simulation

        /// <summary>
        /// Rolls the treasure of every world item in the selected triggers (all items when no
        /// trigger is selected) once, as the game would.
        /// </summary>
        public void SimulateTreasureUIButton()
        {
            if (m_RefreshData)
                RefreshAllData();

            // Earlier results are cleared so that each press shows one fresh roll.
            SimulatedTreasure.Clear();
            GoldBreakdown.Clear();
            foreach (PolygonData polygon in m_PolygonData)
                polygon.Gold = 0;
            TotalGold = 0;
            TotalValue = 0;

            // The selection is turned into trigger names because world items store only the name
            // of their rectangle.
            HashSet<string> triggerNames = new HashSet<string>(m_PolygonData.Where(p => m_SelectedTriggers.Contains(p.TriggerGUID)).Select(p => p.TriggerName));
            Dictionary<string, int> goldPerTrigger = new Dictionary<string, int>();
            foreach (WorldItemData source in WorldItems)
            {
                // With no selection every item rolls, including those outside all triggers;
                // otherwise the item's trigger name must be one of the selected names.
                if (triggerNames.Count > 0 && !triggerNames.Contains(source.TriggerName))
                    continue;
                int gold = 0;
                foreach (string tableName in source.Treasure.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                    gold += RollTable(eoc.TreasureTableManager.GetTable(tableName), source, 0);
                TotalGold += gold;
                // Gold counts toward both totals; RollTable adds the values of rolled items to
                // TotalValue.
                TotalValue += gold;
                // Items outside triggers are grouped under one chart label.
                string key = string.IsNullOrEmpty(source.TriggerName) ? "(outside triggers)" : source.TriggerName;
                int sum;
                goldPerTrigger.TryGetValue(key, out sum);
                goldPerTrigger[key] = sum + gold;
                // Looked up by name, so when two triggers share a name all their gold goes to the
                // first.
                PolygonData polygon = m_PolygonData.FirstOrDefault(p => p.TriggerName == source.TriggerName);
                if (polygon != null)
                    polygon.Gold += gold;
            }
            foreach (KeyValuePair<string, int> pair in goldPerTrigger)
                GoldBreakdown.Add(new ChartData { X = pair.Key, Y = pair.Value });
            NotifyTotals();
        }

        /// <summary>
        /// Draws DropCount entries by frequency; items go to the simulated list (their value is
        /// counted), gold is returned, sub-tables are rolled in turn. Loops of tables stop after
        /// a depth of 16.
        /// </summary>
        private int RollTable(eoc.TreasureTable table, WorldItemData source, int depth)
        {
            // Depth 0 is the item's own table, so at most 17 nested levels roll before a chain of
            // sub-tables stops yielding anything.
            if (table == null || depth > 16)
                return 0;
            int totalFrequency = table.Entries.Sum(entry => Math.Max(0, entry.Frequency));
            int gold = 0;
            // A table whose frequencies are all zero or negative drops nothing, whatever its
            // DropCount.
            for (int drop = 0; drop < table.DropCount && totalFrequency > 0; ++drop)
            {
                // Next returns a value from 0 to totalFrequency - 1, and subtracting the
                // frequencies in order stops on the entry whose share covers it. Example:
                // frequencies 3, 0 and 5 with a roll of 4 leave 1, 1, then -4, so the third entry
                // is picked; zero-frequency entries are never picked.
                int roll = m_Random.Next(totalFrequency);
                eoc.TreasureTableEntry picked = null;
                foreach (eoc.TreasureTableEntry entry in table.Entries)
                {
                    roll -= Math.Max(0, entry.Frequency);
                    if (roll < 0)
                    {
                        picked = entry;
                        break;
                    }
                }
                // The roll is below the sum of the clamped frequencies, so the loop above has
                // always picked an entry.
                if (picked.IsSubTable)
                {
                    // Gold from the sub-table adds to this table's gold, while its items go
                    // straight to the simulated list.
                    gold += RollTable(eoc.TreasureTableManager.GetTable(picked.Name), source, depth + 1);
                }
                else if (picked.IsGold)
                {
                    gold += picked.Value;
                }
                else
                {
                    // The row keeps the world item's GUID and trigger, with the source item's name
                    // in Root and the rolled table in Treasure.
                    SimulatedTreasure.Add(new WorldItemData
                    {
                        GUID = source.GUID,
                        Name = picked.Name,
                        Root = source.Name,
                        Stat = picked.Name,
                        Rarity = picked.Rarity,
                        TriggerName = source.TriggerName,
                        Treasure = table.Name,
                        Value = picked.Value,
                    });
                    TotalValue += picked.Value;
                }
            }
            return gold;
        }

        #endregion

        #region Minimap

        /// <summary>
        /// Copies the GUIDs only; totals change when UpdateSelectedPolygonTextData runs.
        /// </summary>
        public void SetSelectedTriggers(List<Guid> triggers)
        {
            m_SelectedTriggers.Clear();
            foreach (Guid id in triggers)
                m_SelectedTriggers.Add(id);
        }

        /// <summary>
        /// The experience totals follow the selected triggers (all when none is selected).
        /// </summary>
        public void UpdateSelectedPolygonTextData()
        {
            TotalExp = SelectedPolygons().Sum(p => p.Exp);
            ExperienceBreakdown.Clear();
            foreach (PolygonData polygon in SelectedPolygons())
                ExperienceBreakdown.Add(new ChartData { X = polygon.TriggerName, Y = polygon.Exp });
            // Announces all four UI totals, the unchanged gold ones included.
            NotifyTotals();
        }

        private IEnumerable<PolygonData> SelectedPolygons()
        {
            // Selected GUIDs with no matching rectangle are ignored; with nothing selected the
            // whole list is returned.
            return m_SelectedTriggers.Count > 0 ? m_PolygonData.Where(p => m_SelectedTriggers.Contains(p.TriggerGUID)) : m_PolygonData;
        }

        /// <summary>
        /// The level's minimap is "Minimap.png" in the level's folder of the editor data, where
        /// there is one.
        /// </summary>
        public void LoadMinimapData()
        {
            // With no game or no current level the path stays empty.
            string level = ToolFramework.Instance.Game != null ? ToolFramework.Instance.Game.CurrentLevel : null;
            m_MinimapTexturePath = string.Empty;
            if (!string.IsNullOrEmpty(level))
            {
                string path = System.IO.Path.Combine(ToolFramework.Instance.EditorDataPath, "Levels", level, "Minimap.png");
                // The path is kept only when the file exists, so callers can test it for
                // emptiness.
                if (File.Exists(path))
                    m_MinimapTexturePath = path;
            }
        }

        public string GetMinimapTexturePath() { return m_MinimapTexturePath; }
        public float GetWorldX() { return m_WorldX; }
        public float GetWorldZ() { return m_WorldZ; }
        public float GetWorldWidth() { return m_WorldWidth; }
        public float GetWorldHeight() { return m_WorldHeight; }
        public double GetWorldMapWidth() { return m_WorldMapWidth; }
        public double GetWorldMapHeight() { return m_WorldMapHeight; }

        public int GetPolygonCount() { return m_PolygonData.Count; }
        /// <summary>
        /// The index runs over m_PolygonData in trigger order, from 0 to GetPolygonCount() - 1.
        /// </summary>
        public Guid GetPolygonGuidAtIndex(int index) { return m_PolygonData[index].TriggerGUID; }
        /// <summary>
        /// Unknown GUIDs give neutral defaults: an empty name, an empty bounds list and zeros.
        /// </summary>
        public string GetPolygonTriggerName(Guid id) { return Polygon(id)?.TriggerName ?? string.Empty; }
        public List<Point> GetPolygonBounds(Guid id) { return Polygon(id)?.Bounds ?? new List<Point>(); }
        public int GetPolygonLevel(Guid id) { return Polygon(id)?.Level ?? 0; }
        public int GetPolygonGold(Guid id) { return Polygon(id)?.Gold ?? 0; }
        public int GetPolygonExp(Guid id) { return Polygon(id)?.Exp ?? 0; }
        public int GetPolygonExpToNextLevel(Guid id) { return Polygon(id)?.ExpToNextLevel ?? 0; }
        /// <summary>
        /// An unknown trigger counts as an error.
        /// </summary>
        public bool GetPolygonHasError(Guid id) { return Polygon(id)?.HasError ?? true; }

        private PolygonData Polygon(Guid id)
        {
            return m_PolygonData.FirstOrDefault(p => p.TriggerGUID == id);
        }

        #endregion

        /// <summary>
        /// The data is for the level that was loaded when the triggers were read.
        /// </summary>
        public bool HasLoadedCorrectLevelDataKey()
        {
            // When no game is loaded both keys are null, which also counts as a match.
            return m_LevelDataKey == CurrentLevelKey();
        }

        /// <summary>
        /// Writes the world items, treasure table entries, simulated treasure and experience of
        /// the selected triggers (of all with m_ExportAllTriggers) as ';'-separated text files into
        /// the editor data folder.
        /// </summary>
        public void ExportTabs()
        {
            // Rows are matched by trigger name, so world items, rolls and characters outside every
            // trigger are left out unless a trigger itself has an empty name.
            HashSet<string> triggers = new HashSet<string>((m_ExportAllTriggers ? m_PolygonData : SelectedPolygons()).Select(p => p.TriggerName));
            string folder = ToolFramework.Instance.EditorDataPath;
            Export(System.IO.Path.Combine(folder, "TEAnalyzer_WorldItems.txt"), "Trigger;Name;Root;Stat;Treasure",
                WorldItems.Where(i => triggers.Contains(i.TriggerName)).Select(i => string.Join(";", i.TriggerName, i.Name, i.Root, i.Stat, i.Treasure)));
            // Treasure table rows are written for every table, without filtering by trigger.
            Export(System.IO.Path.Combine(folder, "TEAnalyzer_TreasureTables.txt"), "Table;Entry;Chance;Triggers",
                TreasureTableItems.Select(i => string.Join(";", i.Table, i.Name, i.Chance, i.TriggerNames)));
            Export(System.IO.Path.Combine(folder, "TEAnalyzer_SimulatedTreasure.txt"), "Trigger;Name;Source;Rarity;Value",
                SimulatedTreasure.Where(i => triggers.Contains(i.TriggerName)).Select(i => string.Join(";", i.TriggerName, i.Name, i.Root, i.Rarity, i.Value.ToString())));
            Export(System.IO.Path.Combine(folder, "TEAnalyzer_Experience.txt"), "Trigger;Name;Stats;Level;Experience",
                ExperienceGains.Where(i => triggers.Contains(i.TriggerName)).Select(i => string.Join(";", i.TriggerName, i.Name, i.Stats, i.Level.ToString(), i.Experience.ToString())));
            ToolFramework.Instance.MessageService.PostWarningMessage("[TE Analyzer] Tabs exported to " + folder);
        }

        private static void Export(string path, string header, IEnumerable<string> lines)
        {
            // The header is written as the first line, and an existing file is overwritten.
            File.WriteAllLines(path, new[] { header }.Concat(lines));
        }

        public void Dispose()
        {
            // Only the private lists are cleared; the bound collections keep their contents.
            m_SelectedTriggers.Clear();
            m_PolygonData.Clear();
        }

        private static string CurrentLevelKey()
        {
            IGame game = ToolFramework.Instance.Game;
            return game != null ? game.CurrentLevel : null;
        }

        private void NotifyTotals()
        {
            // Bound views read these computed strings, so each must be re-announced when a total
            // changes.
            foreach (string name in new[] { "UITotalGold", "UITotalValue", "UITotalExp", "UITotalExpPercentage" })
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// The treasure table names of an entity's Treasure property (a string list or a single
        /// name), or null when it has none.
        /// </summary>
        private static List<string> GetTreasureTables(Entity entity)
        {
            PropertyInfo property = entity.GetType().GetProperty("Treasure");
            object value = property != null ? property.GetValue(entity, null) : null;
            // A string is tested before IEnumerable because a string is itself enumerable as
            // characters.
            if (value is string)
                return new List<string> { (string)value };
            if (value is IEnumerable)
                return ((IEnumerable)value).OfType<string>().ToList();
            return null;
        }

        private static string GetStringProperty(Entity entity, string name)
        {
            PropertyInfo property = entity.GetType().GetProperty(name);
            object value = property != null ? property.GetValue(entity, null) : null;
            // A missing property or a null value gives an empty string.
            return value != null ? value.ToString() : string.Empty;
        }
    }
}
