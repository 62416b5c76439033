/*
 * Writes combat group data into a named tab of an .xlsx workbook using the Open XML SDK. Export
 * opens the file, or creates a new one when opening throws an OpenXmlPackageException. Validate
 * then makes sure a workbook part and a Sheets list exist, and GetWorksheet finds or adds the tab.
 * Export clears that tab's rows, writes a header row, and has WriteGroup append each group's rows
 * in turn. The dictionary passed to the constructor is held by reference and is read only when
 * Export runs.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using System;
using System.Collections.Generic;
using System.Linq;

namespace EoCPluginCSharp
{
    public class CombatGroupExporter
    {
        /// <summary>
        /// Only the values are written, in the dictionary's enumeration order; the Guid keys never
        /// reach the sheet.
        /// </summary>
        Dictionary<Guid, CombatGroupExportData> Groups;

        public CombatGroupExporter(Dictionary<Guid, CombatGroupExportData> combatGroupData)
        {
            Groups = combatGroupData;
        }
        /// <summary>
        /// Cells carry no CellReference, so each value's column comes purely from how many cells
        /// precede it in its row. The group row holds the name-and-ID in column A. Each entity row
        /// has blank A, name B, blank C, level D, blank E, stats F, blank G and the first skill or
        /// script in H, matching the header that Export writes.
        /// </summary>
        void WriteGroup(ref SheetData sheetData, CombatGroupExportData groupData)
        {
            var row = sheetData.AppendChild(new Row());
            row.Append(new OpenXmlElement[]
            {
            new Cell()
                {
                    CellValue = new CellValue(groupData.GroupNameAndID),
                    DataType = new EnumValue<CellValues>(CellValues.String)
                }
            });

            foreach (var charData in groupData.Entities.Values)
            {
                row = sheetData.AppendChild(new Row());
                row.Append(new OpenXmlElement[] { new Cell() });
                row.Append(new OpenXmlElement[]
                {
                new Cell()
                {
                    CellValue = new CellValue(charData.EntityNameAndID),
                    DataType = new EnumValue<CellValues>(CellValues.String)
                }
                });
                row.Append(new OpenXmlElement[] { new Cell() });
                row.Append(new OpenXmlElement[]
                {
                new Cell()
                {
                    CellValue = new CellValue(charData.EntityLevel.ToString()),
                    DataType = new EnumValue<CellValues>(CellValues.String)
                }
                });
                row.Append(new OpenXmlElement[] { new Cell() });
                row.Append(new OpenXmlElement[]
                {
                new Cell()
                {
                    CellValue = new CellValue(charData.EntityStats),
                    DataType = new EnumValue<CellValues>(CellValues.String)
                }
                });
                // Skill names come first, then script strings. For example, two skills and one
                // script give three entries: the first goes on the entity's own row and the other
                // two each get an extra row.
                List<string> skillsAndScripts = new List<string>();
                foreach (var skill in charData.Skills)
                {
                    skillsAndScripts.Add(skill.SkillName);
                }
                skillsAndScripts.AddRange(charData.Scripts);
                // An entity with neither skills nor scripts ends its row at column F, with no
                // trailing cells.
                if (skillsAndScripts.Count > 0)
                {
                    row.Append(new OpenXmlElement[] { new Cell() });
                    row.Append(new OpenXmlElement[]
                    {
                    new Cell()
                    {
                        CellValue = new CellValue(skillsAndScripts[0]),
                        DataType = new EnumValue<CellValues>(CellValues.String)
                    }
                    });
                    for (int i = 1; i < skillsAndScripts.Count; i++)
                    {
                        row = sheetData.AppendChild(new Row());
                        // Seven blank cells fill columns A to G, so each further entry lands in
                        // column H under the first one.
                        for (int j = 0; j < 7; j++)
                        {
                            row.Append(new OpenXmlElement[] { new Cell() });
                        }
                        row.Append(new OpenXmlElement[]
                        {
                        new Cell()
                        {
                            CellValue = new CellValue(skillsAndScripts[i]),
                            DataType = new EnumValue<CellValues>(CellValues.String)
                        }
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Finds the tab whose name matches exactly. First throws when no sheet matches, and the
        /// catch treats any exception as not found: it adds a new worksheet part holding an empty
        /// SheetData and registers it in the Sheets list.
        /// </summary>
        public static WorksheetPart GetWorksheet(SpreadsheetDocument spreadSheet, string sheetName)
        {
            Sheets sheets = spreadSheet.WorkbookPart.Workbook.GetFirstChild<Sheets>();

            try
            {
                Sheet theSheet = sheets.Elements<Sheet>().First(x => x.Name.Value == sheetName);
                var r = spreadSheet.WorkbookPart.GetPartById(theSheet.Id) as WorksheetPart;
                return r;
            }
            catch
            {
                WorksheetPart newWorksheetPart = spreadSheet.WorkbookPart.AddNewPart<WorksheetPart>();
                newWorksheetPart.Worksheet = new Worksheet(new SheetData());
                var relationshipId = spreadSheet.WorkbookPart.GetIdOfPart(newWorksheetPart);

                // The new sheet id is one more than the largest existing id. For example, ids 1
                // and 3 give 4, and an empty Sheets list gives 1.
                uint sheetId = 1;
                if (sheets.Elements<Sheet>().Count() > 0)
                {
                    sheetId = sheets.Elements<Sheet>().Select(s => s.SheetId.Value).Max() + 1;
                }
                Sheet sheet = new Sheet() { Id = relationshipId, SheetId = sheetId, Name = sheetName };
                sheets.Append(sheet);
                return newWorksheetPart;
            }
        }

        /// <summary>
        /// Opens the file for editing. If it cannot be read as an Open XML package, Create makes a
        /// new workbook at the same path. Other exception types propagate to Export.
        /// </summary>
        SpreadsheetDocument Open(string path)
        {
            SpreadsheetDocument spreadSheet = null;
            try
            {
                spreadSheet = SpreadsheetDocument.Open(path, true);
            }
            catch (DocumentFormat.OpenXml.Packaging.OpenXmlPackageException)
            {
                spreadSheet = SpreadsheetDocument.Create(path, SpreadsheetDocumentType.Workbook);
            }

            return spreadSheet;
        }

        /// <summary>
        /// Adds a workbook part, a Workbook and a Sheets element where each is absent, so a freshly
        /// created document can take sheets. Returns true only when all three exist afterwards, and
        /// false for a null document.
        /// </summary>
        bool Validate(SpreadsheetDocument spreadSheet)
        {
            if (spreadSheet != null)
            {
                var workbookPart = spreadSheet.WorkbookPart;
                if (workbookPart == null) workbookPart = spreadSheet.AddWorkbookPart();
                if (spreadSheet.WorkbookPart != null && workbookPart.Workbook == null)
                {
                    workbookPart.Workbook = new Workbook(new Sheets());
                }
                if (workbookPart != null && workbookPart.Workbook != null)
                {
                    if (workbookPart.Workbook.GetFirstChild<Sheets>() == null)
                        workbookPart.Workbook.AppendChild(new Sheets());
                }

                return workbookPart != null && workbookPart.Workbook != null && workbookPart.Workbook.GetFirstChild<Sheets>() != null;
            }
            return false;
        }

        /// <summary>
        /// Returns true only after the workbook has been saved and closed. Returns false when
        /// validation fails or any step throws; in the throwing case, the document is closed if it
        /// was opened.
        /// </summary>
        public bool Export(string path, string tabName)
        {
            SpreadsheetDocument spreadSheet = null;
            try
            {
                spreadSheet = Open(path);
                if (Validate(spreadSheet))
                {
                    var worksheetPart = GetWorksheet(spreadSheet, tabName);
                    var sheetData = worksheetPart.Worksheet.GetFirstChild<SheetData>();
                    // Dropping the existing rows means a repeated export replaces the tab's
                    // contents instead of adding after the old rows.
                    sheetData.RemoveAllChildren<Row>();
                    // The blank cells in the header place Level, Stats and Skills/Scripts in
                    // columns D, F and H, the same columns WriteGroup uses for each entity.
                    var row = sheetData.AppendChild(new Row());
                    row.Append(new OpenXmlElement[]
                    {
                    new Cell()
                    {
                        CellValue = new CellValue("Combat Groups"),
                        DataType = new EnumValue<CellValues>(CellValues.String)
                    }
                    });
                    row.Append(new OpenXmlElement[] { new Cell() });
                    row.Append(new OpenXmlElement[] { new Cell() });
                    row.Append(new OpenXmlElement[]
                    {
                    new Cell()
                    {
                        CellValue = new CellValue("Level"),
                        DataType = new EnumValue<CellValues>(CellValues.String)
                    }
                    });
                    row.Append(new OpenXmlElement[] { new Cell() });
                    row.Append(new OpenXmlElement[]
                    {
                    new Cell()
                    {
                        CellValue = new CellValue("Stats"),
                        DataType = new EnumValue<CellValues>(CellValues.String)
                    }
                    });
                    row.Append(new OpenXmlElement[] { new Cell() });
                    row.Append(new OpenXmlElement[]
                    {
                    new Cell()
                    {
                        CellValue = new CellValue("Skills/Scripts"),
                        DataType = new EnumValue<CellValues>(CellValues.String)
                    }
                    });


                    foreach (var group in Groups.Values)
                    {
                        WriteGroup(ref sheetData, group);
                    }

                    // Save writes the workbook XML before Close releases the file.
                    spreadSheet.WorkbookPart.Workbook.Save();
                    spreadSheet.Close();
                    return true;
                }
            }
            catch
            {
                if (spreadSheet != null) spreadSheet.Close();
            }
            return false;
        }
    }
}
