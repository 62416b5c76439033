/*
 * Checks the combat group exports. CombatGroupExporter writes one tab of an existing xlsx
 * workbook, and CombatGroupPlugin.BuildExportData turns level characters into the export data that
 * both the workbook and the HTML page exporter consume. MakeGroups builds that data by hand, while
 * the middle test builds it from real MCharacter objects and a loaded module through the shared
 * ToolFramework singleton. That test saves and restores the game data path and removes its
 * characters when it finishes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using AlnoTix;
using DortaLor;
using EoCPlugin;
using GoogleSitesPlugin.GSites;
using BelraLor;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using EoCPluginCSharp;
using Xunit;

namespace Editor.Tests
{
    [Collection("AlnoTix framework")]
    public class CombatGroupExportTests
    {
        private static Dictionary<Guid, CombatGroupExportData> MakeGroups()
        {
            // One group, "Camp (7)", holds two members. Only the orc has a skill and a script, so
            // its entry spans two rows in the workbook.
            CombatGroupEntityExportData orc = new CombatGroupEntityExportData { EntityNameAndID = "Orc (1)", EntityStats = "Orc_Warrior", EntityLevel = 3 };
            orc.Skills.Add(new SkillItem { SkillName = "Shout_Rage" });
            orc.Scripts.Add("OrcScript");
            CombatGroupEntityExportData shaman = new CombatGroupEntityExportData { EntityNameAndID = "Shaman (2)", EntityStats = "Orc_Shaman", EntityLevel = 5 };
            CombatGroupExportData group = new CombatGroupExportData
            {
                GroupNameAndID = "Camp (7)",
                Position = new Vector3(1, 2, 3),
                Entities = new Dictionary<Guid, CombatGroupEntityExportData> { { Guid.NewGuid(), orc }, { Guid.NewGuid(), shaman } },
            };
            return new Dictionary<Guid, CombatGroupExportData> { { Guid.NewGuid(), group } };
        }

        /// <summary>
        /// The export goes into an existing workbook (the one the user picked).
        /// </summary>
        private static void CreateWorkbook(string path)
        {
            // The workbook gets only a workbook part and no sheets, so the exporter has to add the
            // tab it writes.
            using (SpreadsheetDocument document = SpreadsheetDocument.Create(path, DocumentFormat.OpenXml.SpreadsheetDocumentType.Workbook))
                document.AddWorkbookPart();
        }

        private static List<List<string>> ReadRows(string path, string tab)
        {
            using (SpreadsheetDocument document = SpreadsheetDocument.Open(path, false))
            {
                // Single fails the test if the tab is missing or appears twice.
                Sheet sheet = document.WorkbookPart.Workbook.Sheets.Elements<Sheet>().Single(s => s.Name == tab);
                WorksheetPart part = (WorksheetPart)document.WorkbookPart.GetPartById(sheet.Id);
                // Only the cells present in a row are listed, and only their CellValue text is
                // read, so the expected rows hold literal text plus the blank cells the exporter
                // writes. A cell with no value reads as an empty string.
                return part.Worksheet.GetFirstChild<SheetData>().Elements<Row>()
                    .Select(row => row.Elements<Cell>().Select(cell => cell.CellValue != null ? cell.CellValue.Text : string.Empty).ToList())
                    .ToList();
            }
        }

        [Fact]
        public void Export_WritesTheGroupAndItsMembersAndReadsBack()
        {
            string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "combat-" + Guid.NewGuid().ToString("N") + ".xlsx");
            try
            {
                CreateWorkbook(path);
                Assert.True(new CombatGroupExporter(MakeGroups()).Export(path, "Act1"));

                List<List<string>> rows = ReadRows(path, "Act1");
                // Row 0 is the header and row 1 the group name. Each member row puts name, level,
                // stats and first skill in columns 1, 3, 5 and 7.
                Assert.Equal(new[] { "Combat Groups", "", "", "Level", "", "Stats", "", "Skills/Scripts" }, rows[0]);
                Assert.Equal("Camp (7)", rows[1][0]);
                Assert.Equal(new[] { "", "Orc (1)", "", "3", "", "Orc_Warrior", "", "Shout_Rage" }, rows[2]);
                // further skills and scripts go on rows of their own under the member
                Assert.Equal("OrcScript", rows[3].Last());
                Assert.Equal("Shaman (2)", rows[4][1]);
            }
            finally
            {
                File.Delete(path);
            }
        }

        /// <summary>
        /// A level character of the engine stand-in, added to the level's characters.
        /// </summary>
        private static unsafe MCharacter AddCharacter(string name, string stats, int level)
        {
            // The native template is zero-filled byte by byte, so the character is built from a
            // template with no leftover memory contents.
            var template = (eoc.CharacterTemplate*)Marshal.AllocHGlobal(sizeof(eoc.CharacterTemplate));
            for (int i = 0; i < sizeof(eoc.CharacterTemplate); ++i)
                ((byte*)template)[i] = 0;
            var character = new MCharacter(MCharacterManager.Instance, template, null) { Name = name, Level = level, Stats = stats };
            MCharacterManager.Instance.AddObject(character, false);
            return character;
        }

        /// <summary>
        /// The panel's two exports of a group whose members have skills, items, scripts (a script
        /// resource of the loaded mod), treasure and equipment: the workbook lists skills and
        /// scripts, the wiki page all of them.
        /// </summary>
        [Fact]
        public unsafe void BuildExportData_TakesTheMembersSkillsItemsAndScriptsIntoBothExports()
        {
            string root = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "combat-" + Guid.NewGuid().ToString("N"));
            string oldGameDataPath = ToolFramework.Instance.GameDataPath;
            // The game data path points at the temporary root with a trailing slash. It is
            // restored in finally because ToolFramework.Instance is shared across the collection.
            ToolFramework.Instance.GameDataPath = root + "/";
            var members = new List<MCharacter>();
            try
            {
                // The service is added only when missing, so a run after another test in the
                // collection does not register it twice.
                if (ToolFramework.Instance.ServiceManagerInstance.GetService<FileEventService>() == null)
                    ToolFramework.Instance.ServiceManagerInstance.AddService(new FileEventService());
                Assert.True(new FrameworkPlugin().Init());
                string mod = "Combat" + Guid.NewGuid().ToString("N"), guid = Guid.NewGuid().ToString();
                // A new module with a random name and GUID is created and loaded, so the script
                // resource below belongs to the loaded mod.
                ls.Globals.ModuleManager_CreateModule(FrameworkPlugin.ModManager, mod, "Adventure", guid);
                Assert.True(ls.Globals.LoadModule(FrameworkPlugin.ModManager, guid));
                // An empty Scripts.lsb is placed in the mod's "[PAK]_Scripts" content folder.
                // AddScript and Load then register the OrcGuard script under the package name
                // "Scripts".
                string package = System.IO.Path.Combine(root, "Public", mod, "Content", "[PAK]_Scripts");
                Directory.CreateDirectory(package);
                File.WriteAllBytes(System.IO.Path.Combine(package, "Scripts.lsb"), new byte[0]);
                ResourceManager.Instance.AddScript(System.IO.Path.Combine(root, "OrcGuard.charScript"), "Scripts", "OrcGuard", false);
                ResourceManager.Instance.Load();
                ScriptResource script = ResourceManager.Instance.GetResources().Values.OfType<ScriptResource>().Single(r => r.Name == "OrcGuard");

                MCharacter orc = AddCharacter("Orc", "Orc_Warrior", 3);
                orc.Skills.Add(new SkillItem { SkillName = "Shout_Rage" });
                orc.Skills.Add(new SkillItem { SkillName = "Target_Cleave" });
                orc.Items.Add(new EoCPluginCSharp.Item { Name = "POTION_Healing" });
                // The script is attached by the resource's GUID, but the exports show it by its
                // name, OrcGuard.
                orc.Scripts.Add(MScript.Create(script.GUID.ToString()));
                orc.Treasure.Add("OrcLoot");
                orc.Equipment = "EQ_Orc_Warrior";
                MCharacter shaman = AddCharacter("Shaman", "Orc_Shaman", 5);
                members.Add(orc);
                members.Add(shaman);
                // Group items carry only each member's name and GUID.
                CombatGroup group = new CombatGroup(Guid.NewGuid().ToString());
                foreach (MCharacter member in members)
                    group.Items.Add(new CombatGroupItem { Name = member.Name, GUID = member.GUID });
                var groups = new List<CombatGroup> { group };

                Dictionary<Guid, CombatGroupExportData> data = CombatGroupPlugin.BuildExportData(groups);

                string path = System.IO.Path.Combine(root, "combat.xlsx");
                CreateWorkbook(path);
                Assert.True(new CombatGroupExporter(data).Export(path, "Act1"));
                List<List<string>> rows = ReadRows(path, "Act1");
                // A member is written as its name plus its GUID in parentheses. The orc's second
                // skill and its script follow on rows 3 and 4, skills before scripts, and the
                // shaman starts on row 5.
                Assert.Equal(new[] { "", orc.Name + " (" + orc.GUID + ")", "", "3", "", "Orc_Warrior", "", "Shout_Rage" }, rows[2]);
                Assert.Equal(new[] { "Target_Cleave", "OrcGuard" }, rows.Skip(3).Take(2).Select(row => row.Last()));
                Assert.Equal(shaman.Name + " (" + shaman.GUID + ")", rows[5][1]);

                // The HTML page gets both the groups and the built data. It lists skills
                // comma-separated along with items, treasure and equipment, which the workbook
                // leaves out.
                string page = HtmlConstruction.GeneratePage(new CombatGroupHTMLExporter(groups, data, "Act1")).DocumentNode.OuterHtml;
                Assert.Contains("Skills: Shout_Rage, Target_Cleave", page);
                Assert.Contains("Items: POTION_Healing", page);
                Assert.Contains("Treasure: OrcLoot", page);
                Assert.Contains("Equipment: EQ_Orc_Warrior", page);
            }
            finally
            {
                members.ForEach(MCharacterManager.Instance.RemoveObject);
                ToolFramework.Instance.GameDataPath = oldGameDataPath;
                // Resources are reloaded from the restored path only when one existed, so later
                // tests see the original game data's resources.
                if (oldGameDataPath != null)
                    ResourceManager.Instance.Load();
                if (Directory.Exists(root))
                    Directory.Delete(root, true);
            }
        }

        [Fact]
        public void Export_IntoAnExistingTab_ReplacesItsRowsAndKeepsOtherTabs()
        {
            string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "combat-" + Guid.NewGuid().ToString("N") + ".xlsx");
            try
            {
                CreateWorkbook(path);
                Assert.True(new CombatGroupExporter(MakeGroups()).Export(path, "Act1"));
                Assert.True(new CombatGroupExporter(MakeGroups()).Export(path, "Act2"));
                // Exporting an empty dictionary into Act1 again clears that tab down to its header
                // row, while Act2 keeps its group.
                Assert.True(new CombatGroupExporter(new Dictionary<Guid, CombatGroupExportData>()).Export(path, "Act1"));

                Assert.Single(ReadRows(path, "Act1"));
                Assert.Equal("Camp (7)", ReadRows(path, "Act2")[1][0]);
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
