using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BelraLor;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using EoCPluginCSharp;
using Xunit;

namespace Editor.Tests
{
    public class CombatGroupExportTests
    {
        private static Dictionary<Guid, CombatGroupExportData> MakeGroups()
        {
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
            using (SpreadsheetDocument document = SpreadsheetDocument.Create(path, DocumentFormat.OpenXml.SpreadsheetDocumentType.Workbook))
                document.AddWorkbookPart();
        }

        private static List<List<string>> ReadRows(string path, string tab)
        {
            using (SpreadsheetDocument document = SpreadsheetDocument.Open(path, false))
            {
                Sheet sheet = document.WorkbookPart.Workbook.Sheets.Elements<Sheet>().Single(s => s.Name == tab);
                WorksheetPart part = (WorksheetPart)document.WorkbookPart.GetPartById(sheet.Id);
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

        [Fact]
        public void Export_IntoAnExistingTab_ReplacesItsRowsAndKeepsOtherTabs()
        {
            string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "combat-" + Guid.NewGuid().ToString("N") + ".xlsx");
            try
            {
                CreateWorkbook(path);
                Assert.True(new CombatGroupExporter(MakeGroups()).Export(path, "Act1"));
                Assert.True(new CombatGroupExporter(MakeGroups()).Export(path, "Act2"));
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
