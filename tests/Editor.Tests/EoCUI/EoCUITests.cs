/*
 * Each test gets its own entity controller and temp editor data folder, plus a new service manager
 * holding the message and tick services. Tests place entities in the controller, then either run
 * the Fix-o-matic list command, which writes ListOutput.txt, or fill the global treasure tables
 * and run the analyzer's simulation. Dispose empties the controller and the tables so nothing
 * carries over into the next test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AlnoTix;
using BelraLor;
using Path = System.IO.Path;
using EoCUI.FixPlugin.MVVM.ViewModels;
using EoCUI.TEAnalyzer;
using Xunit;

namespace Editor.Tests
{
    // A placed container: the analyzer reads the treasure tables of any object's Treasure list.
    internal class TreasureChest : PlacedEntity
    {
        public TreasureChest(EntityController controller, string name, Vector3 position)
            : base(controller, name, position)
        {
        }

        /// <summary>
        /// Names of treasure tables; an unknown name such as "T_Unknown" is allowed.
        /// </summary>
        public List<string> Treasure { get; set; }
    }

    /// <summary>
    /// The Fix-o-matic "List objects" search and the Treasure / Experience Analyzer's treasure
    /// simulation, over objects of the level and the game's treasure tables.
    /// </summary>
    [Collection("AlnoTix framework")]
    public class EoCUITests : IDisposable
    {
        /// <summary>
        /// Holds every object a test adds; Dispose clears it and then disposes it.
        /// </summary>
        private readonly EntityController m_Controller = new EntityController("EoCUI test objects");
        private readonly string m_DataPath = Path.Combine(Path.GetTempPath(), "eocui-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;

        public EoCUITests()
        {
            ServiceManager serviceManager = new ServiceManager();
            ToolFramework.Instance.ServiceManagerInstance = serviceManager;
            serviceManager.AddService(ToolFramework.Instance.MessageService);
            serviceManager.AddService(new TickService());
            Directory.CreateDirectory(m_DataPath);
            // ListOutput.txt is written under this folder.
            ToolFramework.Instance.EditorDataPath = m_DataPath;
        }

        public void Dispose()
        {
            m_Controller.Clear();
            m_Controller.Dispose();
            // The table dictionary is shared by all tests, so it is emptied here.
            eoc.TreasureTableManager.Tables.Clear();
            Directory.Delete(m_DataPath, true);
        }

        private T Add<T>(T entity) where T : Entity
        {
            m_Controller.AddObject(entity, false);
            return entity;
        }

        [Fact]
        public void ListPropertyValues_WritesEachDistinctValueOnceToListOutput()
        {
            // Two objects share the name Barrel_A and a third is Crate_B, so listing names must
            // drop the duplicate.
            Add(new PlacedEntity(m_Controller, "Barrel_A", new Vector3(0, 0, 0)));
            Add(new PlacedEntity(m_Controller, "Barrel_A", new Vector3(1, 0, 0)));
            Add(new PlacedEntity(m_Controller, "Crate_B", new Vector3(2, 0, 0)));

            FixomaticViewModel fixomatic = new FixomaticViewModel();
            ListObjectsViewModel list = fixomatic.Items.OfType<ListObjectsViewModel>().Single();
            list.ListPropertyText = "name";
            list.ListPropertyValuesCommand.Execute(null);
            fixomatic.Dispose();

            string[] lines = File.ReadAllLines(m_DataPath + "ListOutput.txt");
            // Barrel_A appears once although two objects carry it.
            Assert.Equal(1, lines.Count(line => line == "Barrel_A"));
            Assert.Contains("Crate_B", lines);
            // Output holds the same lines as the file, each followed by a newline.
            Assert.Equal(string.Join(Environment.NewLine, lines) + Environment.NewLine, fixomatic.Output);
        }

        [Fact]
        public void SimulateTreasure_RollsTablesAndSubTables_IntoItemsAndGold()
        {
            // Two drops of 25 gold each, which later sum to 50.
            eoc.TreasureTable gold = new eoc.TreasureTable { Name = "T_Gold", DropCount = 2 };
            gold.Entries.Add(new eoc.TreasureTableEntry { Name = "Gold", IsGold = true, Value = 25 });
            eoc.TreasureTable chest = new eoc.TreasureTable { Name = "T_Chest", DropCount = 1 };
            // T_Chest rolls once and that roll descends into T_Gold.
            chest.Entries.Add(new eoc.TreasureTableEntry { Name = "T_Gold", IsSubTable = true });
            eoc.TreasureTable sword = new eoc.TreasureTable { Name = "T_Sword", DropCount = 1 };
            sword.Entries.Add(new eoc.TreasureTableEntry { Name = "WPN_Sword", Value = 40, Rarity = "Rare" });
            // Frequency 0, so this entry is never rolled and its value of 1000 never counts.
            sword.Entries.Add(new eoc.TreasureTableEntry { Name = "WPN_Never", Value = 1000, Frequency = 0 });
            foreach (eoc.TreasureTable table in new[] { gold, chest, sword })
                eoc.TreasureTableManager.Tables[table.Name] = table;
            Add(new TreasureChest(m_Controller, "Chest_1", new Vector3(0, 0, 0)) { Treasure = new List<string> { "T_Chest", "T_Sword", "T_Unknown" } });

            TEAnalyzerHelper helper = new TEAnalyzerHelper();
            // The helper is prepared in this order before the simulation runs.
            helper.InitTriggers();
            helper.GatherPolygonData();
            helper.Init();
            helper.SimulateTreasureUIButton();

            // T_Unknown has no table and does not appear; sorting makes the check independent of
            // gathering order.
            Assert.Equal(new[] { "T_Chest", "T_Gold", "T_Sword" }, helper.TreasureTables.Select(t => t.Name).OrderBy(n => n));
            // Gold drops are not listed as items, so the sword is the only one.
            WorldItemData dropped = Assert.Single(helper.SimulatedTreasure);
            Assert.Equal("WPN_Sword", dropped.Name);
            Assert.Equal("Chest_1", dropped.Root);
            // T_Chest to T_Gold: 2 drops × 25 = 50.
            Assert.Equal("Total gold: 50", helper.UITotalGold);
            // 50 gold plus the sword's 40 gives 90; WPN_Never adds nothing.
            Assert.Equal("Total value: 90", helper.UITotalValue);
        }
    }
}
