/*
 * Copies the non-empty translated-string fields of every non-empty stat object into per-table
 * translated string tables, creating missing tables on demand. It then writes to disk each table
 * that a translated-string field definition in the stats' object definition names. Any table in
 * the container that was not written this way is counted and reported as an error. Saving creates
 * the target directory if needed, asks file access to prepare the path, and serializes through an
 * object visitor in write mode.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using BelraLor;
using DortaLor;
using AlnoTix;
using FileAccess = AlnoTix.FileAccess;
using Path = BelraLor.Path;
using MTranslatedStringTable = Stats.StatsDataModel.Localization.TranslatedStringTable;
using TranslatedStringTableContainer = Stats.StatsDataModel.Localization.TranslatedStringTableContainer;
using StatsData = Stats.StatsDataModel.Stats.Stats;
using StatsFieldDefinitions = Stats.StatsDataModel.Stats.Definitions.Fields;
using StatsFields = Stats.StatsDataModel.Stats.Fields;

namespace Stats.StatsTranslatedStringsExporter
{
    public sealed class StatsTranslatedStringsExporter
    {
        public StatsTranslatedStringsExporter(StatsData stats)
        {
            if (stats == null)
                throw new ArgumentNullException("stats");
            // Requires a name on the stats' owner's owner. Export also uses that owner's container
            // as the parent of any table it creates.
            if (String.IsNullOrEmpty(stats.Owner.Owner.Name))
                throw new InvalidDataException("[StatsEditor] Can not export stats without a project name!");

            m_Stats = stats;
        }

        public void Export(TranslatedStringTableContainer translatedStringTableContainer)
        {
            Dictionary<string, MTranslatedStringTable> translatedStringTables = translatedStringTableContainer.TranslatedStringTables;

            // Empty stat objects and fields with empty content are skipped entirely, so they
            // neither create a table nor edit an entry.
            m_Stats.Container.Items.Values.Where(statObject => !statObject.IsEmpty).ToList().ForEach(statObject =>
                statObject.Container.Items.Values.OfType<StatsFields.TranslatedStringStatObjectField>().Where(statField => !statField.IsContentEmpty).ToList().ForEach(statField =>
                {
                    var definition = (StatsFieldDefinitions.TranslatedStringStatObjectFieldDefinition)statField.StatObjectFieldDefinition;
                    MTranslatedStringTable translatedStringTable = null;
                    // Tables are keyed by the definition's table name. A missing table is created
                    // and added to the passed container's dictionary, so later fields naming the
                    // same table reuse it.
                    if(!translatedStringTables.TryGetValue(definition.TableName, out translatedStringTable))
                    {
                        translatedStringTable = new MTranslatedStringTable(m_Stats.Owner.Owner.TranslatedStringTableContainer)
                            {TableName = definition.TableName, SubCategory = definition.SubCategory};
                        translatedStringTables.Add(definition.TableName, translatedStringTable);
                    }
                    // Writes the field's Value under the field's Key in the table.
                    translatedStringTable.EditTranslatedString(statField.Key, statField.Value);
                }));

            var savedTables = new HashSet<string>();
            m_Stats.StatObjectDefinition.Container.Items.Values.OfType<StatsFieldDefinitions.TranslatedStringStatObjectFieldDefinition>().ToList().ForEach(
                definition =>
                {
                    string tableName = definition.TableName;
                    MTranslatedStringTable table = null;
                    // Only tables already in the dictionary are saved, so a definition whose table
                    // received no entries writes nothing. Several definitions sharing one table
                    // name save that table once per definition.
                    if (translatedStringTables.TryGetValue(tableName, out table))
                    {
                        string tablePath = table.TablePath;
                        {
                            if (!SaveTSTable(tablePath, table))
                                ToolFramework.Instance.MessageService.PostErrorMessage(
                                    String.Format("[StatsEditor] Could not export translated string table {0}, data could get lost!", tablePath));
                            savedTables.Add(tableName);
                        }
                    }
                });

            var exportErrorMessages = new StringBuilder();
            uint exportErrorCounter = 0;
            // Every table not attempted above is reported, such as a table already in the
            // container that no current definition names. With three tables and two saved, the
            // counter ends at 1 and one detail line is produced.
            foreach (KeyValuePair<string, MTranslatedStringTable> translatedStringTable in translatedStringTables)
            {
                if (savedTables.Contains(translatedStringTable.Key))
                    continue;

                ++exportErrorCounter;
                exportErrorMessages.AppendLine(String.Format("[StatsEditor] Did not export {0} translated strings for field {1}",
                    translatedStringTable.Value.InnerTable.Count, translatedStringTable.Key));
            }

            if (exportErrorCounter > 0)
            {
                // The summary is posted first, then the collected details as a second message.
                ToolFramework.Instance.MessageService.PostErrorMessage(
                    String.Format("[StatsEditor] Did not export translated string tables for {0} fields, data could get lost! (expand for more information)\n\n", exportErrorCounter));
                ToolFramework.Instance.MessageService.PostErrorMessage(exportErrorMessages.ToString());
            }
        }

        private static bool SaveTSTable(string tablePath, DortaLor.MTranslatedStringTable translatedStringTable)
        {
            string directoryPath = Path.GetDirectoryName(tablePath);
            // The directory is created first so the save has somewhere to write.
            if (!BelraLor.IO.Directory.Exists((Path)directoryPath))
                BelraLor.IO.Directory.CreateDirectory((Path)directoryPath);

            // When preparation fails nothing is written and false is returned, so Export posts its
            // own error as well.
            if (FileAccess.Instance.PrepareForSave((Path)tablePath, false))
            {
                var objVisitor = new MObjectVisitor();
                objVisitor.SetIOType(EIOType.IO_WRITE);
                translatedStringTable.Visit(objVisitor);
                // The result is whatever the visitor's save reports.
                return objVisitor.Save(tablePath);
            }
            ToolFramework.Instance.MessageService.PostErrorMessage(String.Format(
                "[StatsEditor] failed to check out translated string table \"{0}\"! Any changes to translated strings will be lost!", tablePath));
            return false;
        }

        private readonly StatsData m_Stats;
    }
}
