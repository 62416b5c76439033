/*
 * Wraps one stats table that is loaded from a project's XML file, and lets the editor change it
 * through undoable commands. Load parses the file into a Stats object and registers it with its
 * project. Save writes the stat object definitions (when they are modified) and then the table.
 * SaveDocumentAndExportStats also exports the table and its translated strings. Row and column
 * edits build lists of selection, current-row, current-field and add/remove commands, and each
 * list runs as one Command through Commands.Do; row positions come from Index and VisibleIndex
 * pairs worked out from the current selection. When the modified state changes, a per-document
 * save task and one shared reload task are queued in, or removed from, the SaveService.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using BelraLor.Helpers;
using AlnoTix;
using Stats.StatsCompiler;
using Stats.StatsDataModel.Project;
using Stats.StatsDataModel.Stats;
using Stats.StatsDataModel.Stats.Definitions;
using Stats.StatsDataModel.Stats.Fields;
using Stats.StatsDataModel.Stats.Object;
using Stats.StatsEditor.Commands;
using Stats.StatsEditor.MVVM.ViewModels.Documents;
using Stats.StatsTranslatedStringsExporter;
using UiLibrary;
using UiLibrary.Commands;
using Command = UiLibrary.Commands.Command;
using UiLibrary.Documents;
using UiLibrary.Views;

namespace Stats.StatsEditor.Documents
{
    /// <summary>
    /// Documents can be created, loaded from a file/stream and saved
    /// in addition to providing info about modifications to the data.
    /// </summary>
    public sealed class StatsDocument : BaseStatsDocument
    {
        /// <summary>
        /// We use a separate Factory-derived class to provide important
        /// information about the specific type of document, such as
        /// its Name, Extension etc.
        /// </summary>
        public class StatsFactory : Factory
        {
            /// <summary>
            /// Declared with new so it hides the base member; Extension returns this value, so the
            /// two always agree.
            /// </summary>
            public new static readonly string FileExtension = "stats";
            
            public override string Extension => FileExtension;

            public override string FileDescription => "Stats Files(*.stats)";

            public override string DefaultName => "Untitled Stats";

            public override string Name => "Stats";

            /// <summary>
            /// The constructor is private, so this nested factory is the way the document manager
            /// obtains new instances.
            /// </summary>
            public override Document CreateDocument(DocumentManager manager)
            {
                return new StatsDocument(manager);
            }
        }

        /// <summary>
        /// Helper class for exporting modified stats to the game.
        /// Allows to save this waiting task to a later time
        /// (when the save button is clicked in the toolbar).
        /// </summary>
        private class StatsSaveTask : SaveTask
        {
            /// <summary>
            /// The base keeps the document as m_Document; Execute casts it back to StatsDocument,
            /// so the task must only be built for this document type.
            /// </summary>
            public StatsSaveTask(Document doc) : base(doc, "Stats Editor")
            {
            }

            /// <summary>
            /// Returns true only when the save and both exports finish. Any exception is posted
            /// with its stack trace and turned into false, so the save service sees a failed task
            /// rather than an exception.
            /// </summary>
            protected override bool Execute()
            {
                try
                {
                    ((StatsDocument) m_Document).SaveDocumentAndExportStats();
                    return true;
                }
                catch (Exception e)
                {
                    ToolFramework.Instance.MessageService.PostErrorMessage($"[StatsEditor] Can not save stats document '{m_Document.Name}'\n" +
                                                                           $"Detailed error message: {e.Message}\n" +
                                                                           $"Stack trace: {e.StackTrace}");
                }
                return false;
            }
        }

        /// <summary>
        /// Helper class for export stat to a game with lsb and reset them.
        /// Allows to see the waiting task in the save notifier.
        /// </summary>
        private class StatsExportTask : AlnoTix.SaveTask
        {
            /// <summary>
            /// Constructor.
            /// </summary>
            public StatsExportTask() : base("Stats Editor")
            {
                // Note: task is the singleton
                Info = "Reload stats";
            }

            /// <summary>
            /// Asks the EoCPluginClass plugin to reload stats. A failure is reported through the
            /// message service and returns false instead of propagating.
            /// </summary>
            protected override bool Execute()
            {
                try
                {
                    MacrosHelper.GetPlugin<EoCPlugin.EoCPluginClass>().ReloadStats();
                    return true;
                }
                catch (Exception e)
                {
                    ToolFramework.Instance.MessageService.PostErrorMessage($"[StatsEditor] Can not export stats\n" +
                                                                           $"Detailed error message: {e.Message}\n" +
                                                                           $"Stack trace: {e.StackTrace}");
                }
                return false;
            }

            /// <summary>
            /// Returning true without doing any work means cancelling only drops the task from the
            /// notifier; no reload happens.
            /// </summary>
            protected override bool Cancel()
            {
                // Simply hide it from the notifier
                return true;
            }
        }

        /// <summary>
        /// A single static instance shared by every StatsDocument. Each modified document adds this
        /// same object to the SaveService, and RemoveExportSaveTask removes that one object.
        /// </summary>
        private static readonly StatsExportTask s_StatsExportTask = new StatsExportTask();

        /// <summary>
        /// Assigned only by Load, so it stays null until a load reaches the Stats constructor; most
        /// members below dereference it without a null check.
        /// </summary>
        public Stats.StatsDataModel.Stats.Stats Stats { get; private set; }

        /// <summary>
        /// The document is read-only only when both conditions hold: the user lacks developer
        /// permissions, and the owning project (Stats.Owner.Owner) is not the active mod by name.
        /// CanPaste, CanCut, CanInsert and CanRemove check this; CanCopy does not.
        /// </summary>
        public bool IsReadOnly
        {
            get { return !AlnoTix.FileAccess.Instance.HasDeveloperPermissions() && Stats.Owner.Owner.Name != DortaLor.FrameworkPlugin.MModManager.ActiveMod.Name; }
        }

        /// <summary>
        /// Cleared and refilled from the loaded stats on each Load.
        /// </summary>
        public AutoCompletionManager AutoCompletionManager { get; } = new AutoCompletionManager();

        private StatsDocument(DocumentManager manager) : base(manager)
        {
        }

        public override bool AllowMultipleInstances => false;

        /// <summary>
        /// This document does not build a DocumentView; CreateViewModel returns its
        /// StatsDocumentViewModel instead.
        /// </summary>
        public override DocumentView CreateView()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Resets undo state, finds the owning project, parses the XML into a new Stats object,
        /// registers it with the project and records the path. Returns true on success; any failure
        /// inside the try is posted and returns false.
        /// </summary>
        public override bool Load(string filePath)
        {
            // An empty string also throws ArgumentNullException. This check sits outside the try,
            // so the exception reaches the caller instead of being posted.
            if (string.IsNullOrEmpty(filePath))
            {
                throw new ArgumentNullException(nameof(filePath));
            }

            // Clears undo history and marks it clean before loading, so undo cannot step back into
            // another file's state and the fresh document starts unmodified.
            Commands.Clear();
            Commands.MarkAsClean();
            AutoCompletionManager.Clear();

            try
            {
                // A null project means the path belongs to no known project, and loading stops
                // with an error.
                var project = ProjectManager.Instance.Projects.Container.GetProjectForPath(filePath);

                if (project == null)
                {
                    throw new InvalidDataException($"[StatsEditor] Could not find appropriate project for path {filePath}");
                }

                // A substring test: the project path only has to occur somewhere inside filePath.
                if (!filePath.Contains(project.Path))
                {
                    throw new InvalidDataException(
                        $"[StatsEditor] Project {project.Name} can not load stats file {filePath} because it should be in another project!");
                }

                // Clears the project's translated string table before this file's stats are
                // parsed.
                project.TranslatedStringTableContainer.Clear();

                // The Stats object is owned by the project's StatsContainer and named after the
                // file without its extension, so "Weapons.stats" gives the name "Weapons".
                using (var file = BelraLor.IO.File.Open((BelraLor.Path) filePath, FileMode.Open, System.IO.FileAccess.Read))
                {
                    var doc = XDocument.Load(file);
                    Stats = new Stats.StatsDataModel.Stats.Stats(project.StatsContainer)
                    {
                        Name = BelraLor.Path.GetFileNameWithoutExtension(filePath)
                    };
                    // Only the root element named Stats.Tag is passed on to be parsed.
                    Stats.Load(doc.Element(global::Stats.StatsDataModel.Stats.Stats.Tag));
                }

                // Registered only after parsing succeeds; Dispose undoes this with RemoveStats.
                project.AddStats(Stats);

                // Saved for Save, Dispose and the project lookup; FileName used during export
                // reads this path.
                fileName = filePath;
                
                AutoCompletionManager.CollectValues(Stats);
                
                return true;
            }
            catch (Exception e)
            {
                // MessageService is null-conditional here, so a load during startup without a
                // message service fails quietly with false.
                ToolFramework.Instance.MessageService?.PostErrorMessage(
                        $"[StatsEditor] Can not load document.\n" +
                        $"Detailed error message: {e.Message}.\n" +
                        $"Stack trace:{e.StackTrace}");
            }

            return false;
        }

        /// <summary>
        /// Writes the shared definitions file first, and then this document's stats file. If the
        /// definitions write fails, it returns false before the stats file is touched.
        /// </summary>
        public override bool Save()
        {
            // The definitions file is written only when the definitions are modified and
            // P4Helper.OpenFile on its path returns true; otherwise this step is skipped and the
            // stats file is still saved.
            if (StatObjectDefinitionManager.Instance.IsModified 
                && P4Helper.Instance.OpenFile((BelraLor.Path) SettingsManager.Instance.StatObjectDefinitionsPath))
            {
                // FileMode.Create truncates the file. IsModified is reset only after the
                // serialized definitions have been written, so a failed write keeps them marked
                // modified for the next save.
                using (var file = new StreamWriter(BelraLor.IO.File.Open((BelraLor.Path) SettingsManager.Instance.StatObjectDefinitionsPath, FileMode.Create, System.IO.FileAccess.Write)))
                {
                    try
                    {
                        StatObjectDefinitionManager.Instance.Save().Save(file);
                        StatObjectDefinitionManager.Instance.IsModified = false;
                    }
                    catch (Exception e)
                    {
                        ToolFramework.Instance.MessageService?.PostErrorMessage(
                            $"[StatsEditor] Can not save stat definition.\n" +
                            $"Detailed error message: {e.Message}.\n" +
                            $"Stack trace:{e.StackTrace}");
                        return false;
                    }
                }
            }

            // After the write succeeds, MarkAsClean clears the modified state, which drives
            // OnModifiedStatusChanged to remove this document's save task.
            using (var file = new StreamWriter(BelraLor.IO.File.Open((BelraLor.Path) fileName, FileMode.Create, System.IO.FileAccess.Write)))
            {
                try
                {
                    Stats.Save().Save(file);
                    Commands.MarkAsClean();
                    return true;
                }
                catch (Exception e)
                {
                    ToolFramework.Instance.MessageService?.PostErrorMessage(
                        $"[StatsEditor] Can not save document.\n" +
                        $"Detailed error message: {e.Message}.\n" +
                        $"Stack trace:{e.StackTrace}");
                }
            }
            return false;
        }

        /// <summary>
        /// For stats "Weapons" in project "Main" this gives "Weapons [Main] " with a trailing
        /// space; while Stats is null it gives " [] ".
        /// </summary>
        public override string Name => $"{Stats?.Name} [{Stats?.Owner.Owner.Name}] ";

        /// <summary>
        /// A selected column (SelectedFieldIndex &gt;= 0) can always be copied; otherwise at least
        /// one row must be selected and no selected row may be empty.
        /// </summary>
        public override bool CanCopy()
        {
            // Copy as whole column
            if (Stats.SelectedFieldIndex >= 0)
            {
                return true;
            }

            // Cannot copy empty rows
            return Stats.Container.Items.Values.Any(stat => stat.IsSelected) && !Stats.Container.Items.Values.Any(stat => stat.IsEmpty && stat.IsSelected);
        }

        /// <summary>
        /// &amp;&amp; binds tighter than ||, so this reads: not read-only and either (the clipboard
        /// holds stat objects of this same definition) or (HasExcelStats).
        /// </summary>
        public override bool CanPaste()
        {
            // Should allow paste in following scenarios:
            // - Clipboard contains some not empty StatObjects and current document has the same StatObjectDefinition
            // - Clipboard contains column from excel table
            return !IsReadOnly && (!ClipboardManager.Instance.IsEmpty && Stats.StatObjectDefinition == ClipboardManager.Instance.StatObjectDefinition || ClipboardManager.Instance.HasExcelStats);
        }

        /// <summary>
        /// Same row rule as CanCopy, plus the read-only check; column selection does not enable
        /// cut.
        /// </summary>
        public override bool CanCut()
        {
            // Cannot cut empty rows
            return !IsReadOnly && Stats.Container.Items.Values.Any(stat => stat.IsSelected) && !Stats.Container.Items.Values.Any(stat => stat.IsEmpty && stat.IsSelected);
        }

        /// <summary>
        /// Copy column to clipboard.
        /// </summary>
        private void CopySelectedFields()
        {
            // Walks every stat object, empty ones included, and takes the first field whose Index
            // equals SelectedFieldIndex. Rows without such a field add no value, so the list
            // follows Items.Values order.
            var result = new List<string>();
            foreach (StatObject statObject in Stats.Container.Items.Values)
            {
                foreach (StatObjectField field in statObject.Container.Items.Values)
                {
                    if (field.Index == Stats.SelectedFieldIndex)
                    {
                        result.Add(field.ValueAsString);
                        break;
                    }
                }
            }
            // Clears the clipboard first, so the copied column replaces any earlier clipboard
            // content.
            ClipboardManager.Instance.Clear();
            ClipboardManager.Instance.CopyColumn(result);
        }

        /// <summary>
        /// A selected column takes priority over selected rows. Returns false only when there is no
        /// column and no selected non-empty row.
        /// </summary>
        public override bool CopySelected()
        {
            if (Stats.SelectedFieldIndex >= 0)
            {
                CopySelectedFields();
                return true;
            }
            // The guard looks only at non-empty rows, but the copied list takes every selected row
            // from Items.Values.
            if (Stats.Container.NonEmptyStatObjects.Any(stat => stat.IsSelected))
            {
                var selectedStats = Stats.Container.Items.Values.Where(stat => stat.IsSelected).ToList();

                // When the selection contains at least one parent, substats whose parent is not
                // selected are dropped. If only substats are selected, all of them are kept, so
                // they can be pasted under another parent.
                if (Stats.StatObjectDefinition.CanHaveSubStats)
                {
                    if (selectedStats.Any(stat => !stat.IsSubStat))
                    {
                        selectedStats.Where(stat => stat.IsSubStat && stat.BaseClass?.IsSelected != true).ToList()
                            .ForEach(stat => selectedStats.Remove(stat));
                    }
                }

                ClipboardManager.Instance.Clear();
                ClipboardManager.Instance.Copy(Stats.StatObjectDefinition, selectedStats);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Paste clipboard content to selected column.
        /// </summary>
        private void PasteToSelectedColumn()
        {
            // Pastes clipboard text line by line into the selected column, one line per row that
            // has that field, in Items.Values order.
            IMessageService messageService = ToolFramework.Instance.MessageService;
            int index = 0;
            // Every field change is collected into this one command, so the column paste is undone
            // in a single step.
            Command command = new Command("Paste column", true);
            
            var fieldValues = Clipboard.GetText().Split(new[] {Environment.NewLine}, StringSplitOptions.None);

            foreach (StatObject statObject in Stats.Container.Items.Values)
            {
                foreach (StatObjectField field in statObject.Container.Items.Values)
                {
                    if (field.Index == Stats.SelectedFieldIndex)
                    {
                        var fieldValue = fieldValues[index];
                        // A blank line still uses up a row. For example "5", "", "7" sets rows 1
                        // and 3 and leaves row 2 unchanged.
                        if (!string.IsNullOrEmpty(fieldValue))
                        {
                            // Parsing happens on a clone whose Owner is the row's container, so
                            // the live field changes only when the collected
                            // ChangeStatObjectFieldCommand runs.
                            var fieldCopy = field.Clone();
                            fieldCopy.Owner = statObject.Container;
                            var success = fieldCopy.TryParse(fieldValue);
                            if (success)
                            {
                                command.Commands.Add(new ChangeStatObjectFieldCommand(statObject.Container, fieldCopy, Stats.SelectedFieldIndex));
                            }
                            else
                            {
                                // An invalid value is reported and skipped; the remaining rows are
                                // still pasted.
                                messageService.PostErrorMessage($"[Stats Editor]: Cannot paste field - value is invalid!");
                            }
                        }

                        ++index;

                        // Stops as soon as every clipboard line has been used, so extra rows keep
                        // their values.
                        if (index >= fieldValues.Length)
                        {
                            Commands.Do(command);
                            return; 
                        }
                    }
                }
            }
            
            // Reached when there are more lines than matching rows; the extra lines are ignored.
            Commands.Do(command);
        }

        /// <summary>
        /// Pastes column text when a column is selected and the clipboard has text; otherwise
        /// pastes whole stat objects, from the ClipboardManager or from spreadsheet rows.
        /// </summary>
        public override void Paste()
        {
            if (Stats.SelectedFieldIndex >= 0 && Clipboard.ContainsText())
            {
                PasteToSelectedColumn();
                return;
            }
            // Deselects the current selection inside the same compound command, so undo also
            // restores the old selection.
            List<Command>
                commands = Stats.Container.Items.Values.Where(stat => stat.IsSelected).Select(stat => new ChangeStatObjectSelectionCommand(stat, false)).OfType<Command>().ToList();
            try
            {
                // When the ClipboardManager holds no stat objects, the paste is taken from
                // spreadsheet rows through GetExcelStatObjects.
                var pasteFromExcel = !ClipboardManager.Instance.StatsObjects.Any();
                var statsForPaste = GetStatsForPaste(pasteFromExcel);

                if (pasteFromExcel)
                {
                    // Spreadsheet rows are numbered right after the current stat object, or from 0
                    // if there is none. With a current Index 4 and VisibleIndex 6, three rows get
                    // Index 5, 6, 7 and VisibleIndex 7, 8, 9.
                    uint pasteIndex = Stats.CurrentStatObject != null ? Stats.CurrentStatObject.Index + 1 : 0;
                    uint pasteVisibleIndex = Stats.CurrentStatObject != null ? Stats.CurrentStatObject.VisibleIndex + 1 : 0;

                    foreach (var statObject in statsForPaste)
                    {
                        statObject.Index = pasteIndex++;
                        statObject.VisibleIndex = pasteVisibleIndex++;
                    }
                }

                // Commands are built in ascending Index order, so each object is added into a
                // position that already follows the previous one.
                statsForPaste.OrderBy(stat => stat.Index).ToList()
                    .ForEach(statToPaste => 
                    {
                        // A spreadsheet row whose name already exists, and which is not a substat,
                        // replaces the existing stat; that stat's substats are then removed too,
                        // because they belonged to the replaced object.
                        if (pasteFromExcel && Stats.Container.Items.ContainsKey(statToPaste.Name) && !statToPaste.IsSubStat)
                        {
                            var statToReplace = Stats.Container.Items[statToPaste.Name];
                            commands.Add(new ReplaceStatObjectCommand(Stats, statToPaste));
                            if (Stats.StatObjectDefinition.CanHaveSubStats)
                            {
                                commands.AddRange(Stats.Container.Items.Values.Where(stat => stat.BaseClass == statToReplace)
                                                    .Select(stat => new RemoveStatObjectCommand(Stats, stat)));
                            }
                        }
                        else
                        {
                            commands.Add(new AddStatObjectCommand(Stats, statToPaste));
                        }
                        // Each pasted object in turn becomes current, with the Name column active,
                        // and is selected. Earlier pasted objects stay selected, so all of them
                        // end up selected and the last one is current.
                        commands.Add(new ChangeCurrentFieldIndexCommand(Stats, Convert.ToInt32(Stats.StatObjectDefinition.Container.Items["Name"].Index)));
                        commands.Add(new ChangeCurrentStatObjectCommand(Stats, statToPaste));
                        commands.Add(new ChangeStatObjectSelectionCommand(statToPaste, true));
                    });

                // The whole paste is one undo step. Exceptions from GetStatsForPaste are thrown
                // before Do runs, so nothing is applied in that case.
                Commands.Do(new Command(statsForPaste.Count==1 ? "Paste Stat" : "Paste Stats", true,  commands.ToArray()));
            }
            catch (Exception e)
            {
                // Reports errors such as incompatible definitions, or pasting substats without a
                // selection.
                ToolFramework.Instance.MessageService.PostErrorMessage($"[Stats Editor]: Cannot paste stat objects.\n" +
                                                                             $"Reason: {e.Message}\n" +
                                                                             $"StackTrace: {e.StackTrace}");
            }

        }

        /// <summary>
        /// Copies the selected rows and then removes them in one undo step. With substats, a parent
        /// can only be cut together with all of its substats.
        /// </summary>
        public override void CutSelected()
        {
            List<StatObject> selectedStats = Stats.Container.NonEmptyStatObjects.Where(stat => stat.IsSelected).ToList();

            if (Stats.StatObjectDefinition.CanHaveSubStats)
            {
                var selectedParentStats = selectedStats.Where(stat => !stat.IsSubStat);

                // Aborts when any unselected stat has a selected parent as its BaseClass.
                // Selecting parent P and only S1 of its substats S1 and S2 gives a warning and
                // cuts nothing.
                if (Stats.Container.Items.Values.Any(stat => !stat.IsSelected && selectedParentStats.Any(parent => parent == stat.BaseClass)))
                {
                    ToolFramework.Instance.MessageService.PostWarningMessage("[Stats Editor]: Cut operation aborted: "
                                                                        + "cannot cut a stat entry unless all of its substats (rows) are selected");
                    return;
                }

                // Once a parent is being cut, substats whose own parent is not selected are left
                // out of the removal list.
                if (selectedStats.Any(stat => !stat.IsSubStat))
                {
                    // We are cutting out some substats too... Remove substats of missing parent stats
                    selectedStats.Where(stat => stat.IsSubStat && stat.BaseClass?.IsSelected != true).ToList().ForEach(stat => selectedStats.Remove(stat));
                }
            }

            // CopySelected reads selection flags from Stats itself, not from selectedStats;
            // removal goes ahead only when it reports that something was copied.
            if (CopySelected())
            {
                List<Command> commands = new List<Command>();

                if (Stats.StatObjectDefinition.CanHaveSubStats)
                {
                    // We are cutting out some substats too... Remove substats of missing parent stats
                    if (selectedStats.Any(stat => !stat.IsSubStat))
                    {
                        selectedStats.Where(stat => stat.IsSubStat && stat.BaseClass?.IsSelected != true).ToList().ForEach(stat => selectedStats.Remove(stat));
                    }
                }

                // For each stat, the row is deselected and the current object cleared before
                // removal, so undo restores the selection as it was.
                selectedStats.ForEach(stat =>
                {
                    commands.Add(new ChangeStatObjectSelectionCommand(stat, false));
                    commands.Add(new ChangeCurrentStatObjectCommand(Stats, null));
                    commands.Add(new RemoveStatObjectCommand(Stats, stat));
                });

                // Moves the selection to the row just after the removed block, or falls back as
                // GetFirstNotSelectedStatAfterSelection does.
                StatObject statObjectForSelection = GetFirstNotSelectedStatAfterSelection(selectedStats);
                if (statObjectForSelection != null)
                {
                    commands.Add(new ChangeStatObjectSelectionCommand(statObjectForSelection, true));
                    commands.Add(new ChangeCurrentStatObjectCommand(Stats, statObjectForSelection));
                }

                Commands.Do(new Command(selectedStats.Count == 1 ? $"Cut {selectedStats[0].Name}" : "Cut Stats", true, commands.ToArray()));
            }
        }

        /// <summary>
        /// Adds amount new stats at consecutive positions starting at index and visibleIndex. Each
        /// stat is a separate undo step, and amount 0 or less adds nothing. Starting at 3/3 with
        /// amount 2 places stats at 3 and 4.
        /// </summary>
        public void AddNewStatAtPosition(uint index, uint visibleIndex, int amount = 1)
        {
            // When substats are possible, the two indexes must agree; otherwise the position is
            // ambiguous and nothing is added.
            if (Stats.StatObjectDefinition.CanHaveSubStats && index != visibleIndex)
            {
                return;
            }

            for (int step = 0; step < amount; ++step)
            {
                // Recomputed on each pass, so the stat added in the previous pass is deselected
                // before the next one is selected.
                var commands = Stats.Container.NonEmptyStatObjects
                    .Where(stat => stat.IsSelected).Select(stat => new ChangeStatObjectSelectionCommand(stat, false)).OfType<Command>().ToList();
                StatObject newStatObject = Stats.StatObjectDefinition.Create();
                newStatObject.Index = index++;
                newStatObject.VisibleIndex = visibleIndex++; 
                commands.Add(new AddStatObjectCommand(Stats, newStatObject));
                commands.Add(new ChangeCurrentFieldIndexCommand(Stats, Convert.ToInt32(Stats.StatObjectDefinition.Container.Items["Name"].Index)));
                commands.Add(new ChangeCurrentStatObjectCommand(Stats, newStatObject));
                commands.Add(new ChangeStatObjectSelectionCommand(newStatObject, true));

                Commands.Do(new Command("Add new stat", true, commands.ToArray()));
            }
        }

        /// <summary>
        /// Add new stat to the last position (or 0 if necessary).
        /// </summary>
        public override void AddNew()
        {
            // The new Index follows the last non-empty stat by VisibleIndex, while VisibleIndex is
            // Items count minus one. With 10 items and a last Index of 8, both are 9.
            StatObject lastStatObject = Stats.Container.NonEmptyStatObjects.OrderBy(stat => stat.VisibleIndex).LastOrDefault();
            int index = lastStatObject == null ? 0 : (int) lastStatObject.Index + 1;
            AddNewStatAtPosition((uint) index, Convert.ToUInt32(Stats.Container.Items.Values.Count - 1));
        }

        /// <summary>
        /// Insert new selected stat before the first selected stat.
        /// </summary>
        public override void InsertNewBefore(int amount = 1)
        {
            // Despite the variable name, this is the first selected stat by VisibleIndex. A
            // selected substat is replaced by its parent, so the new stat goes before the whole
            // group; with no selection it goes to 0/0.
            StatObject lastStatObject = Stats.Container.NonEmptyStatObjects.Where(stat => stat.IsSelected).OrderBy(stat => stat.VisibleIndex).FirstOrDefault();

            if (lastStatObject?.IsSubStat == true)
            {
                lastStatObject = lastStatObject.BaseClass;
            }

            uint pasteIndex = lastStatObject?.Index ?? 0;
            uint pasteVisibleIndex = lastStatObject?.VisibleIndex ?? 0;

            AddNewStatAtPosition(pasteIndex, pasteVisibleIndex, amount);
        }

        /// <summary>
        /// Adds substat before the selected substat.
        /// </summary>
        public void InsertNewSubStatBefore()
        {
            InsertNewSubStat(false);
        }

        /// <summary>
        /// Adds substat after the selected substat.
        /// </summary>
        public void InsertNewSubStatAfter()
        {
            InsertNewSubStat(true);
        }

        /// <summary>
        /// Uses the first selected substat in Items.Values order; when no substat is selected it
        /// does nothing.
        /// </summary>
        private void InsertNewSubStat(bool insertAfter)
        {
            StatObject selectedStat = Stats.Container.Items.Values.FirstOrDefault(stat => stat.IsSelected && stat.IsSubStat);
            if (null == selectedStat)
            {
                return;
            }

            var parentStat = selectedStat.BaseClass;

            var commands = new List<Command>()
            {
                new ChangeStatObjectSelectionCommand(selectedStat, false)
            };

            UInt32 newIndex;
            UInt32 newVisibleIndex;

            if (insertAfter)
            {
                newIndex = selectedStat.Index + 1;
                newVisibleIndex = selectedStat.VisibleIndex + 1;
            }
            else
            {
                // Inserting before keeps the selected substat's slot, but never the parent's own
                // slot: a slot equal to the parent's is moved one past it, so the new substat
                // stays below its parent.
                newIndex = selectedStat.Index;
                newVisibleIndex = selectedStat.VisibleIndex;

                if (newIndex == parentStat.Index)
                    newIndex = parentStat.Index + 1;
                if (newVisibleIndex == parentStat.VisibleIndex)
                    newVisibleIndex = parentStat.VisibleIndex + 1;
            }

            // CreateSubStat ties the new object to the parent; the commands below deselect the old
            // row, add the new one, make it current on the Name column and select it, as one undo
            // step.
            var newStatObject = Stats.StatObjectDefinition.CreateSubStat(parentStat);
            newStatObject.Index = newIndex;
            newStatObject.VisibleIndex = newVisibleIndex;

            commands.Add(new AddStatObjectCommand(Stats, newStatObject));
            commands.Add(new ChangeCurrentFieldIndexCommand(Stats, Convert.ToInt32(Stats.StatObjectDefinition.Container.Items["Name"].Index)));
            commands.Add(new ChangeCurrentStatObjectCommand(Stats, newStatObject));
            commands.Add(new ChangeStatObjectSelectionCommand(newStatObject, true));

            Commands.Do(new Command("Add new sub stat", true, commands.ToArray()));
        }

        /// <summary>
        /// Save and export document to the game.
        /// </summary>
        public override void SaveAndExport()
        {
            // Saves and exports. With the AutoReloadStats setting on, the game reload happens at
            // once, and the shared reload task is removed if no document in the manager is still
            // modified.
            try
            {
                SaveDocumentAndExportStats();
                if (SettingsManager.Instance.UserConfig.AutoReloadStats)
                {
                    MacrosHelper.GetPlugin<EoCPlugin.EoCPluginClass>().ReloadStats();
                    if (Manager.Documents.All(doc => !doc.IsModified))
                    {
                        RemoveExportSaveTask();
                    }
                }
            }
            catch (Exception e)
            {
                ToolFramework.Instance.MessageService.PostErrorMessage("[StatsEditor] Can not save and export stats document\n" +
                                                                       $"Detailed error message: {e.Message}\n" +
                                                                       $"Stack trace: {e.StackTrace}");
            }
        }

        /// <summary>
        /// Removes the shared static reload task, which affects every StatsDocument.
        /// </summary>
        public void RemoveExportSaveTask()
        {
            // Remove the stats export task from the save queue
            var saveService = MacrosHelper.GetService<SaveService>();
            if (null != s_StatsExportTask)
            {
                saveService.RemoveSaveTask(s_StatsExportTask);
            }
        }

        /// <summary>
        /// Save document & export stats to the game.
        /// </summary>
        public void SaveDocumentAndExportStats()
        {
            // Saves through the manager, then exports the stats using FileName, then exports the
            // translated strings into the project's table. Exceptions are not caught here;
            // StatsSaveTask.Execute and SaveAndExport handle them.
            Manager.SaveDocument(this);
            new StatsExporter(Stats).Export(FileName);
            new Stats.StatsTranslatedStringsExporter.StatsTranslatedStringsExporter(Stats).Export(Stats.Owner.Owner.TranslatedStringTableContainer);
        }

        /// <summary>
        /// Adds new selected stat after the last selected stat.
        /// </summary>
        public void InsertNewAfter(int amount = 1)
        {
            // The anchor is the last selected stat, moved to the end of its substat group. With no
            // selection, stats are added at 0/0.
            StatObject lastStatObject = GetLastSelectedStatForInsertion();
            uint pasteIndex = lastStatObject != null ? lastStatObject.Index + 1 : 0;
            uint pasteVisibleIndex = lastStatObject != null ? lastStatObject.VisibleIndex + 1 : 0;
            AddNewStatAtPosition(pasteIndex, pasteVisibleIndex, amount);
        }

        /// <summary>
        /// Insert needs at least one selected row, none of them empty, and a writable document.
        /// </summary>
        public override bool CanInsert()
        {
            // Cannot insert at empty rows
            return !IsReadOnly && Stats.Container.Items.Values.Any(stat => stat.IsSelected) && !Stats.Container.Items.Values.Any(stat => stat.IsEmpty && stat.IsSelected);
        }

        public bool CanRemove()
        {
            // Cannot remove empty rows
            return !IsReadOnly && Stats.Container.Items.Values.Any(stat => stat.IsSelected) && !Stats.Container.Items.Values.Any(stat => stat.IsEmpty && stat.IsSelected);
        }

        /// <summary>
        /// Remove selected stats.
        /// </summary>
        public void RemoveSelectedStats()
        {
            // Removes the selected non-empty stats, plus every substat of a selected parent, in
            // one undo step.
            List<Command> commands = new List<Command>();

            // A HashSet, so a substat that is both selected and added through its parent is
            // removed only once.
            HashSet<StatObject> selectedStats = new HashSet<StatObject>(Stats.Container.NonEmptyStatObjects.Where(stat => stat.IsSelected));

            if (Stats.StatObjectDefinition.CanHaveSubStats)
            {
                // Select also SubStats which belongs to StatObjects in selectedStats list
                var parentStats = selectedStats.Where(stat => !stat.IsSubStat).ToList();
                Stats.Container.Items.Values.Where(s => parentStats.Contains(s.BaseClass) && !selectedStats.Contains(s)).ToList().ForEach(s => selectedStats.Add(s));
            }

            // The current object is cleared before any removal, so the current row is never a
            // removed row.
            commands.Add(new ChangeCurrentStatObjectCommand(Stats, null));

            List<StatObject> selectedStatsForRemoval = selectedStats.ToList();
            selectedStatsForRemoval.ForEach(stat =>
                                            {
                                                // Substats added through their parent were not
                                                // selected, so only selected stats get a deselection
                                                // command.
                                                if (stat.IsSelected)
                                                {
                                                    commands.Add(new ChangeStatObjectSelectionCommand(stat, false));
                                                }
                                                commands.Add(new RemoveStatObjectCommand(Stats, stat));
                                            });

            // Picks the row after the removed block to become selected and current.
            StatObject newCurrent = GetFirstNotSelectedStatAfterSelection(selectedStatsForRemoval);
            if (newCurrent != null)
            {
                commands.Add(new ChangeStatObjectSelectionCommand(newCurrent, true));
                commands.Add(new ChangeCurrentStatObjectCommand(Stats, newCurrent));
            }
            Commands.Do(new Command($"Remove {(selectedStatsForRemoval.Count == 1 ? selectedStatsForRemoval[0].Name : "selected stats")}", true, commands.ToArray()));
        }

        /// <summary>
        /// Sets current cell
        /// </summary>
        public void SetCurrentField(StatObject statObject, int fieldIndex)
        {
            // Deselects everything, selects the given row, and sets it and the column as current,
            // in one command.
            List<Command> commands = Stats.Container.Items.Values.Where(stat => stat.IsSelected)
                .Select(stat => new ChangeStatObjectSelectionCommand(stat, false)).OfType<Command>().ToList();
            commands.Add(new ChangeStatObjectSelectionCommand(statObject, true));
            commands.Add(new ChangeCurrentStatObjectCommand(Stats, statObject));
            commands.Add(new ChangeCurrentFieldIndexCommand(Stats, fieldIndex)); // column index

            Commands.Do(new Command("Change current cell", false, commands.ToArray()));
        }

        public void ApplyFilter(Stats.StatsDataModel.Stats.Filter.Filter filter)
        {
            // Goes through a command, so the filter change is recorded in the undo history like
            // other edits.
            Commands.Do(new ChangeStatsFilterCommand(Stats, filter));
        }

        /// <summary>
        /// If the last selected stat by VisibleIndex is not at the final position (count minus
        /// one), returns the stat at the next VisibleIndex, which may be null. Otherwise returns
        /// the last unselected non-empty stat. With 10 items and the last selection at 4, this
        /// gives the stat at 5.
        /// </summary>
        private StatObject GetFirstNotSelectedStatAfterSelection(List<StatObject> selectedStats)
        {
            StatObject lastSelectedStat = selectedStats.OrderBy(stat => stat.VisibleIndex).LastOrDefault();

            if (lastSelectedStat != null && lastSelectedStat.VisibleIndex < (Stats.Container.Items.Values.Count - 1))
            {
                return Stats.Container.Items.Values.FirstOrDefault(stat => stat.VisibleIndex == lastSelectedStat.VisibleIndex + 1);
            }

            return Stats.Container.Items.Values.OrderBy(stat => stat.VisibleIndex).LastOrDefault(stat => !stat.IsSelected && !stat.IsEmpty);
        }

        public override void Dispose()
        {
            // After base disposal, the Stats object is removed from the project found through
            // fileName; a failed removal is only reported.
            base.Dispose();
            Project project = ProjectManager.Instance.Projects.Container.GetProjectForPath(fileName);
            if (project != null && !project.RemoveStats(Stats))
            {
                ToolFramework.Instance.MessageService.PostErrorMessage($"[StatsEditor] Failed to remove stats {Stats.Name} from project");
            }
        }

        public override BaseStatsDocumentViewModel CreateViewModel()
        {
            return new StatsDocumentViewModel(this);
        }

        /// <summary>
        /// The parent is the first selected stat, or its BaseClass if it is a substat. The new
        /// substat goes after the parent's highest substat Index and VisibleIndex, or right after
        /// the parent when it has none. Parent at 2 with substats at 3 and 4 gives 5.
        /// </summary>
        public void AddSubStat(object obj)
        {
            StatObject referenceSelectedStat = Stats.Container.Items.Values.FirstOrDefault(stat => stat.IsSelected);

            StatObject parentStat = referenceSelectedStat;
            if(parentStat.IsSubStat)
            {
                parentStat = parentStat.BaseClass;
            }

            var subStats = Stats.Container.Items.Values.Where(stat => stat.IsSubStat && stat.BaseClass == parentStat);
            var pasteIndex = subStats.Any() ? subStats.Max(stat => stat.Index) : parentStat.Index;
            var pasteVisibleIndex = subStats.Any() ? subStats.Max(stat => stat.VisibleIndex) : parentStat.VisibleIndex;

            var commands = new List<Command>() { new ChangeStatObjectSelectionCommand(parentStat, false) };

            StatObject newStatObject = Stats.StatObjectDefinition.CreateSubStat(parentStat);
            newStatObject.Index = pasteIndex + 1;
            newStatObject.VisibleIndex = pasteVisibleIndex + 1;

            commands.Add(new ChangeStatObjectSelectionCommand(referenceSelectedStat, false));
            commands.Add(new AddStatObjectCommand(Stats, newStatObject));
            commands.Add(new ChangeCurrentFieldIndexCommand(Stats, Convert.ToInt32(Stats.StatObjectDefinition.Container.Items["Name"].Index)));
            commands.Add(new ChangeCurrentStatObjectCommand(Stats, newStatObject));
            commands.Add(new ChangeStatObjectSelectionCommand(newStatObject, true));

            Commands.Do(new Command("Add new stat", true, commands.ToArray()));
        }

        /// <summary>
        /// Exactly one row may be selected, and it must be non-empty and visible.
        /// </summary>
        public bool CanAddSubStat(object obj)
        {
            var selectedStats = Stats.Container.Items.Values.Where(stat => stat.IsSelected);
            if (selectedStats.Count() != 1)
            {
                return false;
            }
            var selectedStat = selectedStats.First();

            return !selectedStat.IsEmpty && selectedStat.IsVisible;
        }

        /// <summary>
        /// Returns clones of the clipboard content, renamed and positioned for this document.
        /// Spreadsheet content returns early, without cloning or index preparation.
        /// </summary>
        public List<StatObject> GetStatsForPaste(bool fromExcel = false)
        {
            List<StatObject> clipboardStats = null;

            if (fromExcel)
            {
                return ClipboardManager.Instance.GetExcelStatObjects(Stats.StatObjectDefinition);
            }
            
            clipboardStats = ClipboardManager.Instance.StatsObjects;
            // Every clipboard stat must share this document's definition; otherwise the exception
            // aborts Paste.
            if (clipboardStats.Any(stat => stat.Definition != Stats.StatObjectDefinition))
            {
                throw new Exception("Stat objects in clipboard are incompatible with current stats ");
            }

            // Serves both as the index anchor and, for pastes of substats only, as the source of
            // the parent.
            StatObject lastSelectedStat = GetLastSelectedStatForInsertion();

            List<StatObject> clonedStatsObjects = new List<StatObject>();

            if (!Stats.StatObjectDefinition.CanHaveSubStats)
            {
                // Without substats, clones keep their names.
                clonedStatsObjects.AddRange(clipboardStats.Select(stat => stat.Clone()));
            }
            else
            {
                // With parents in the clipboard, each parent is cloned and followed by fresh
                // clones of its substats. Clipboard substats whose parent is not in the clipboard
                // are not copied.
                if (clipboardStats.Any(stat => !stat.IsSubStat))
                {
                    // Copy StatObjects and their SubStats
                    Dictionary<string, StatObject> statsContainer =
                        new Dictionary<string, StatObject>(clipboardStats.Count());

                    // Seeded with existing "New_Stat_" names, and extended with each generated
                    // name, so names generated in the same paste never repeat.
                    HashSet<string> referencedNames = new HashSet<string>(Stats.Container.Items.Keys.Where(key => key.StartsWith("New_Stat_")));
                    
                    foreach (var parentStat in clipboardStats.Where(stat => !stat.IsSubStat))
                    {
                        StatObject clonedParent = parentStat.Clone();
                        // A generated name replaces a name that is empty, already in the document,
                        // or already used earlier in this paste.
                        if (string.IsNullOrEmpty(clonedParent.Name) || Stats.Container.Items.ContainsKey(clonedParent.Name) || statsContainer.ContainsKey(clonedParent.Name))
                        {
                            var name = NextNameGeneratorHelper.CreateNextName(referencedNames.ToList(), "New_Stat_");
                            ((NameStatObjectField)clonedParent.Container.Items["Name"]).StatObjectName = name;
                            referencedNames.Add(name);
                        }

                        statsContainer.Add(clonedParent.Name, clonedParent);

                        var subStatIndex = 0;
                        foreach(var subStat in clipboardStats.Where(stat => stat.BaseClass == parentStat))
                        {
                            StatObject clonedSubStat = subStat.Clone();
                            clonedSubStat.BaseClass = clonedParent;
                            // Substats are renamed after their new parent, numbered from 0:
                            // "<parent>_substat_0", "<parent>_substat_1" and so on.
                            var subStatName = $"{clonedParent.Name}_substat_{subStatIndex++}";
                            ((NameStatObjectField)clonedSubStat.Container.Items["Name"]).StatObjectName = subStatName;
                                
                            statsContainer.Add(subStatName, clonedSubStat);
                        }
                    }

                    clonedStatsObjects.AddRange(statsContainer.Values);
                }
                else
                {
                    // Pasting only substats needs a selected stat to act as parent.
                    if (lastSelectedStat is null)
                        throw new NullReferenceException("[Stats Editor]: Cannot paste substats when no stats are selected");

                    var parentStat = lastSelectedStat.IsSubStat ? lastSelectedStat.BaseClass : lastSelectedStat;

                    clipboardStats.ForEach(stat => 
                    {
                        StatObject clonedSubStat = stat.Clone();
                        clonedSubStat.BaseClass = parentStat;
                        ((NameStatObjectField) clonedSubStat.Container.Items["Name"]).StatObjectName = NextNameGeneratorHelper.CreateNextName(Stats.Container.Items.Values.Where(subStat => subStat.IsSubStat && subStat.BaseClass == parentStat).Select(subStat => subStat.Name).Union(clonedStatsObjects.Select(item => item.Name)).ToList(), $"{parentStat.Name}_substat_");
                        clonedStatsObjects.Add(clonedSubStat);
                    });
                }
            }

            PrepareStatIndexesForPaste(clonedStatsObjects, lastSelectedStat);

            return clonedStatsObjects;
        }

        /// <summary>
        /// Default positions are Items count minus one for both indexes; with an anchor they start
        /// one past it. Anchor 7/7 and three stats give 8, 9, 10.
        /// </summary>
        private void PrepareStatIndexesForPaste(List<StatObject> statObjects, StatObject lastSelectedStat)
        {
            uint index = Convert.ToUInt32(Stats.Container.Items.Count - 1);
            uint visibleIndex = index;
            if (lastSelectedStat != null)
            {
                index = lastSelectedStat.Index + 1;
                visibleIndex = lastSelectedStat.VisibleIndex + 1;
            }

            // With substats, differing indexes leave the cloned positions unchanged.
            if (Stats.StatObjectDefinition.CanHaveSubStats && index != visibleIndex)
            {
                return;
            }

            statObjects.ForEach(stat =>
            {
                stat.Index = index++;
                stat.VisibleIndex = visibleIndex++;
            });
        }

        /// <summary>
        /// Returns the last selected non-empty stat by VisibleIndex, moved to the last member of
        /// its group when substats are possible. Selecting parent P at 3 with substats at 4 and 5
        /// returns the one at 5, so insertion lands at 6.
        /// </summary>
        private StatObject GetLastSelectedStatForInsertion()
        {
            StatObject lastSelectedStat = Stats.Container.NonEmptyStatObjects.Where(stat => stat.IsSelected)
                .OrderBy(stat => stat.VisibleIndex).LastOrDefault();

            if (Stats.StatObjectDefinition.CanHaveSubStats && lastSelectedStat != null)
            {
                StatObject lastStat = null;
                if (lastSelectedStat.IsSubStat)
                {
                    lastStat = Stats.Container.NonEmptyStatObjects
                        .Where(stat => stat.BaseClass == lastSelectedStat.BaseClass).OrderBy(stat => stat.VisibleIndex).LastOrDefault();
                }
                else
                {
                    lastStat = Stats.Container.NonEmptyStatObjects
                        .Where(stat => stat.BaseClass == lastSelectedStat).OrderBy(stat => stat.VisibleIndex).LastOrDefault();
                }

                return lastStat ?? lastSelectedStat;
            }
            return lastSelectedStat;
        }

        protected override void OnModifiedStatusChanged(object sender, ModifiedStatusEventArgs e)
        {
            // While modified, the shared reload task is added again on each notification, and this
            // document's save task is created once, labelled with Name.
            if (Commands.Modified)
            {
                var saveService = MacrosHelper.GetService<SaveService>();
                saveService.AddSaveTask(s_StatsExportTask);

                if (saveTask == null)
                {
                    saveTask = new StatsSaveTask(this) {Info = Name};
                    saveService.AddSaveTask(saveTask);
                }
            }
            else if (saveTask != null)
            {
                SaveService saveService = MacrosHelper.GetService<SaveService>();
                if (saveService != null)
                {
                    saveService.RemoveSaveTask(saveTask);
                    saveTask = null;
                }
            }
            base.NotifyModifiedStatusChanged(e);
        }
    }
}
