/*
 * Drives the stats editor on a stats document that its document manager opens from a copy of the
 * fixture's weapons table. Covered: row and cell edits with undo and redo, refused renames,
 * removal, the filter and find panels, layout presets, export, and the definition exporter's
 * conversion. Each test gets a fresh copy written in the constructor, opened through
 * StatsEditorDocumentManager and edited through cell view models or panel view models bound to the
 * document. Edits go through the document's command stack, which is how the tests check undo and
 * redo. Dispose clears that stack, drops the queued export task, closes the document and deletes
 * the copy.
 */
using System;
using System.IO;
using System.Linq;
using AlnoTix;
using MacrosHelper = UiLibrary.MacrosHelper;
using Stats.StatsDataModel.Preset;
using Stats.StatsDataModel.Project;
using Stats.StatsDataModel.Stats.Definitions;
using Stats.StatsDataModel.Stats.Fields;
using Stats.StatsDataModel.Stats.Filter.Operator;
using Stats.StatsEditor;
using Stats.StatsEditor.Documents;
using Stats.StatsEditor.MVVM.ViewModels.Filter;
using Stats.StatsEditor.MVVM.ViewModels.Find;
using Stats.StatsEditor.MVVM.ViewModels.Stats.Object;
using Xunit;

namespace Editor.Tests
{
    /// <summary>
    /// The stats editor's jobs on a stats document opened by its document manager. The grid's
    /// view models (StatsViewModel and the column definitions) hold WPF colours, so these tests
    /// drive the document, its cells, the filter and the find panel instead. The tests share the
    /// stats project of the data model tests (same collection: the stats singletons are
    /// process-wide) and work on a copy of its weapons table, removed afterwards.
    /// </summary>
    [Collection("Stats")]
    public sealed class StatsEditorTests : IDisposable
    {
        /// <summary>
        /// Shared stats project fixture, giving the mods path, mod name and weapons XML.
        /// </summary>
        private readonly StatsProjectFixture m_Fixture;
        /// <summary>
        /// Path of this test's copy of the weapons table, deleted in Dispose.
        /// </summary>
        private readonly string m_Path;
        /// <summary>
        /// The document opened on the copy. Every test edits it.
        /// </summary>
        private readonly StatsDocument m_Document;

        public StatsEditorTests(StatsProjectFixture fixture)
        {
            m_Fixture = fixture;
            // The project tree is read before the copy exists, so the data model tests never see it.
            Assert.NotNull(ProjectManager.Instance.Projects);
            // SaveService is added only when absent, because the service manager is shared across
            // tests.
            if (MacrosHelper.GetService<SaveService>() == null)
            {
                ToolFramework.Instance.ServiceManagerInstance.AddService(new SaveService());
            }

            // The copy sits in the fixture mod's Stats/Item folder under the name
            // EditorWeapons.stats.
            m_Path = Path.Combine(fixture.ModsPath, StatsProjectFixture.ModName, "Stats", "Item", "EditorWeapons.stats");
            File.WriteAllText(m_Path, StatsProjectFixture.WeaponsXml);
            // Opening goes through the document manager, so the document is registered and can be
            // closed there in Dispose.
            m_Document = (StatsDocument)StatsEditorDocumentManager.Instance.OpenDocument(m_Path);
        }

        public void Dispose()
        {
            // The undo history is dropped before the document is closed.
            m_Document.Commands.Clear();
            // The game's stats reload task is shared by all stats documents; none stays queued.
            m_Document.RemoveExportSaveTask();
            StatsEditorDocumentManager.Instance.CloseDocument(m_Document);
            // The file is deleted only after the document is closed.
            File.Delete(m_Path);
        }

        /// <summary>
        /// Builds a new cell view model over the named stat's field on each call. Setting its Value
        /// goes through the document, as the undo steps in the tests show.
        /// </summary>
        private StatObjectFieldViewModel Cell(string stat, string field)
        {
            return new StatObjectFieldViewModel(m_Document, m_Document.Stats.Container.Items[stat].Container.Items[field]);
        }

        /// <summary>
        /// The definitions editor's Save and Export (StatsDefinitionDocument) and a project's
        /// import convert the stats files to the edited definitions with the definition exporter.
        /// </summary>
        [Fact]
        public void ConvertingToDefinitionsWithoutATypeLeavesTheStatsFilesOfThatTypeAsTheyWere()
        {
            // The Character type was removed in the definitions editor.
            var definitions = new StatsDefinition().Load(StatObjectDefinitionManager.Instance.Save().Root);
            // Remove returns true only if the loaded definitions held this id. The Characters file
            // below uses the same id to point at the removed type.
            Assert.True(definitions.Container.Items.Remove(Guid.Parse("6a0e3c62-1d1c-4c1e-9e54-5b1b0f5b6a01")));
            // A stats file of the removed type, kept as a literal so it can be compared byte for
            // byte after conversion.
            var characters = "<stats stat_object_definition_id=\"6a0e3c62-1d1c-4c1e-9e54-5b1b0f5b6a01\"><stat_objects><stat_object is_substat=\"false\"><fields>" +
                "<field name=\"Name\" type=\"NameStatObjectFieldDefinition\" value=\"CHR_Guard\" />" +
                "<field name=\"Level\" type=\"IntegerStatObjectFieldDefinition\" value=\"3\" />" +
                "</fields></stat_object></stat_objects></stats>";
            // The folder sits beside the mods folder, outside the project, and is deleted in
            // finally.
            var folder = Path.Combine(Path.GetDirectoryName(m_Fixture.ModsPath), "Converted");
            Directory.CreateDirectory(folder);
            try
            {
                File.WriteAllText(Path.Combine(folder, "Characters.stats"), characters);
                File.WriteAllText(Path.Combine(folder, "Weapons.stats"), StatsProjectFixture.WeaponsXml);

                var exporter = new DefinitionExporter(definitions);
                // Reads the folder's stats against the new definitions, then writes the converted
                // files back.
                exporter.SaveConvertedStats(exporter.GetStatsForNewDefinition(folder));

                // The file whose type no longer exists is left exactly as written.
                Assert.Equal(characters, File.ReadAllText(Path.Combine(folder, "Characters.stats")));
                // The weapons file is still written and keeps its entries.
                Assert.Contains("WPN_Sword_Fire", File.ReadAllText(Path.Combine(folder, "Weapons.stats")));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void EditsRowsAndCellsWithUndoAndRedo()
        {
            var stats = m_Document.Stats;
            // Row count before any edit, used to check the add and its undo.
            var rows = stats.Container.Items.Count;

            // The new row gets a name starting with New_Stat_. It also becomes the current,
            // selected row and marks the document modified.
            m_Document.AddNew();
            var added = stats.Container.Items.Values.Single(stat => stat.Name.StartsWith("New_Stat_"));
            Assert.Equal(rows + 1, stats.Container.Items.Count);
            Assert.Same(added, stats.CurrentStatObject);
            Assert.True(added.IsSelected);
            Assert.True(m_Document.IsModified);

            // A cell takes text; the integer command keeps the old value for undo.
            var damage = (IntegerStatObjectField)stats.Container.Items["WPN_Sword"].Container.Items["Damage"];
            Cell("WPN_Sword", "Damage").Value = "25";
            Assert.Equal(25, damage.Value);
            // Non-integer text is ignored: the value stays 25, and no command is recorded. Exactly
            // three undos below (rename, damage, add) bring the document back to unmodified.
            Cell("WPN_Sword", "Damage").Value = "many";
            Assert.Equal(25, damage.Value);

            // Renaming through the name cell re-keys the row.
            Cell("WPN_Dagger", "Name").Value = "WPN_Knife";
            Assert.True(stats.Container.Items.ContainsKey("WPN_Knife"));
            Assert.False(stats.Container.Items.ContainsKey("WPN_Dagger"));

            m_Document.Commands.Undo();
            Assert.True(stats.Container.Items.ContainsKey("WPN_Dagger"));
            m_Document.Commands.Undo();
            // 10 is WPN_Sword's Damage in the fixture's weapons XML.
            Assert.Equal(10, damage.Value);
            m_Document.Commands.Undo();
            Assert.Equal(rows, stats.Container.Items.Count);
            // Undoing every command clears the modified flag.
            Assert.False(m_Document.IsModified);

            m_Document.Commands.Redo();
            // Two redos restore the add and the damage edit. The rename is left as the next redo,
            // named Change Name.
            m_Document.Commands.Redo();
            Assert.Equal(rows + 1, stats.Container.Items.Count);
            Assert.Equal(25, damage.Value);
            Assert.Equal("Redo Change Name", "Redo " + m_Document.Commands.RedoCommandName);
        }

        [Fact]
        public void RenamingAStatToATakenOrEmptyNameIsRefusedAndKeepsTheRow()
        {
            var stats = m_Document.Stats;
            var names = stats.Container.Items.Keys.OrderBy(name => name).ToList();

            var dagger = Cell("WPN_Dagger", "Name");
            // A name already used by another row, then an empty name. Both must be refused.
            dagger.Value = "WPN_Sword";
            dagger.Value = "";

            Assert.Equal(names, stats.Container.Items.Keys.OrderBy(name => name).ToList());
            Assert.Equal("WPN_Dagger", stats.Container.Items["WPN_Dagger"].Name);
            Assert.Equal("WPN_Dagger", dagger.Value);
            Assert.False(m_Document.Commands.CanUndo);
        }

        [Fact]
        public void RemovesTheSelectedStatAndUndoes()
        {
            var stats = m_Document.Stats;
            var names = stats.Container.Items.Keys.OrderBy(name => name).ToList();

            // Making a field of the row current selects the row, which is what RemoveSelectedStats
            // acts on.
            m_Document.SetCurrentField(stats.Container.Items["WPN_Sword_Fire"], 0);
            Assert.True(m_Document.CanRemove());
            m_Document.RemoveSelectedStats();

            Assert.False(stats.Container.Items.ContainsKey("WPN_Sword_Fire"));
            // The row after the removed one becomes the current, selected row.
            Assert.NotNull(stats.CurrentStatObject);
            Assert.True(stats.CurrentStatObject.IsSelected);

            m_Document.Commands.Undo();
            // Undo brings back exactly the original set of names.
            Assert.Equal(names, stats.Container.Items.Keys.OrderBy(name => name).ToList());
        }

        [Fact]
        public void FilterPanelAppliesAndClearsTheStatsFilterAsUndoableCommands()
        {
            // The panel works on the document assigned as ActiveDocument.
            var filterPanel = new FilterViewModel { ActiveDocument = m_Document };
            filterPanel.AddNewFilterItemCommand.Execute(null);
            var condition = filterPanel.Items.Single();
            // ?. skips criteria that have no field definition. Only the Name field's criterion is
            // picked.
            condition.SelectedCriteria = condition.Criterias.Single(criteria => criteria.FieldDefinition?.Name == "Name");
            condition.SelectedOperator = condition.Operators.OfType<ContainsOperator>().Single();
            condition.FilterText = "Sword";

            filterPanel.ApplyCommand.Execute(null);

            // The applied filter as a predicate. Only non-empty stat objects are tested, and with
            // Contains "Sword" WPN_Dagger is left out.
            var accepts = m_Document.Stats.Filter.GetFilterFunc();
            Assert.Equal(new[] { "WPN_Sword", "WPN_Sword_Fire" },
                m_Document.Stats.Container.NonEmptyStatObjects.Where(accepts).Select(stat => stat.Name).OrderBy(name => name));
            Assert.Equal("Undo Apply filter", "Undo " + m_Document.Commands.UndoCommandName);

            // Clearing sets the filter to null, and this is its own command.
            filterPanel.ClearFilterCommand.Execute(null);
            Assert.Null(m_Document.Stats.Filter);

            // The first undo brings back the applied filter with its one condition.
            m_Document.Commands.Undo();
            Assert.Single(m_Document.Stats.Filter.Conditions);
            // The second undo leaves an empty filter, not null. That is the state the document had
            // before anything was applied.
            m_Document.Commands.Undo();
            Assert.True(m_Document.Stats.Filter.IsEmpty);
        }

        [Fact]
        public void ReapplyingAnEditedFilterLeavesTheEarlierFilterToUndo()
        {
            var filterPanel = new FilterViewModel { ActiveDocument = m_Document };
            filterPanel.AddNewFilterItemCommand.Execute(null);
            var condition = filterPanel.Items.Single();
            condition.SelectedCriteria = condition.Criterias.Single(criteria => criteria.FieldDefinition?.Name == "Name");
            condition.SelectedOperator = condition.Operators.OfType<ContainsOperator>().Single();
            condition.FilterText = "Sword";
            filterPanel.ApplyCommand.Execute(null);

            // The same condition view model is edited and applied again, as a second command.
            condition.FilterText = "Dagger";
            filterPanel.ApplyCommand.Execute(null);
            m_Document.Commands.Undo();

            // The filter kept for undo still says Sword, although the condition object it came
            // from now says Dagger.
            Assert.Equal("Sword", m_Document.Stats.Filter.Conditions.Single().FilterText);
        }

        [Fact]
        public void PresetsLoadPastTheFolderOfARemovedDefinition()
        {
            var layouts = LayoutManager.Instance;
            var weapon = m_Document.Stats.StatObjectDefinition;
            // Presets are written beside the mods folder, not in the project.
            layouts.PresetsPath = Path.Combine(Path.GetDirectoryName(m_Fixture.ModsPath), "LayoutPresets");
            var removed = Path.Combine(layouts.PresetsPath, "RemovedDefinition");
            try
            {
                // Saves a preset named Wide, built from the weapon definition's defaults.
                layouts.SavePreset(new StatObjectDefinitionPreset(weapon) { Name = "Wide" }.GetDefault(weapon));
                // An empty folder named for a definition that does not exist. Load must step past
                // it.
                Directory.CreateDirectory(removed);
                // Cleared so that the Wide preset can only come back from disk.
                layouts.Presets.Clear();

                layouts.Load();

                Assert.NotNull(layouts.FindPreset(weapon, "Wide"));
            }
            finally
            {
                // Non-recursive delete, since the folder was created empty.
                Directory.Delete(removed);
                // The manager is a singleton, so its lists are emptied for the other tests.
                layouts.ActivePresets.Clear();
                layouts.Presets.Clear();
            }
        }

        [Fact]
        public void ActivePresetIsSavedAndAppliedToItsDefinitionOnTheNextStart()
        {
            var layouts = LayoutManager.Instance;
            var weapon = m_Document.Stats.StatObjectDefinition;
            var damage = weapon.Container.Items["Damage"];
            // Damage's column settings before the test, put back in finally because the definition
            // is shared.
            var before = Tuple.Create(damage.FieldLength, damage.VisibleIndex, damage.IsVisible);
            layouts.PresetsPath = Path.Combine(Path.GetDirectoryName(m_Fixture.ModsPath), "LayoutPresets");
            try
            {
                var narrow = new StatObjectDefinitionPreset(weapon) { Name = "Narrow" }.GetDefault(weapon);
                narrow.Container.Items["Damage"].Width = 42;
                narrow.Container.Items["Damage"].VisibleIndex = 1;
                narrow.Container.Items["Damage"].IsVisible = false;
                layouts.SavePreset(narrow);
                layouts.SetActivePreset(weapon, narrow);
                // Writes the presets and the active preset choice to disk.
                layouts.Save();

                // The next start reads the presets and ActivePresets.xml back and applies them.
                layouts.ActivePresets.Clear();
                // Removes the weapon's presets from memory, so Load has to read Narrow back from
                // disk.
                layouts.Presets.Remove(weapon);
                layouts.Load();
                // Loading alone does not change the definition; applying copies Narrow's settings
                // onto Damage.
                layouts.ApplyActivePresets();

                Assert.Equal("Narrow", layouts.ActivePresets[weapon].Name);
                Assert.Equal(42, damage.FieldLength);
                Assert.Equal(1, damage.VisibleIndex);
                Assert.False(damage.IsVisible);
            }
            finally
            {
                layouts.ActivePresets.Clear();
                layouts.Presets.Clear();
                damage.FieldLength = before.Item1;
                damage.VisibleIndex = before.Item2;
                damage.IsVisible = before.Item3;
            }
        }

        [Fact]
        public void FindListsTheFieldsHoldingTheText()
        {
            // Lower-case text still finds WPN_ names. WPN_Dagger is found although its name lacks
            // the text, so another of its fields holds it.
            var find = new FindViewModel { ActiveDocument = m_Document, FindText = "wpn_sword" };

            var results = find.Find();

            // Distinct is needed because one stat can match in several fields.
            Assert.Equal(new[] { "WPN_Dagger", "WPN_Sword", "WPN_Sword_Fire" }, results.Select(result => result.StatObject.Name).Distinct().OrderBy(name => name));
            // The results panel lists as many items as Find returned.
            Assert.Equal(results.Count, find.Results.Items.Count);
            Assert.False(find.Results.NoResultsFound);

            find.FindText = "no such text";
            // A search with no match returns nothing and sets NoResultsFound.
            Assert.Empty(find.Find());
            Assert.True(find.Results.NoResultsFound);
        }

        /// <summary>
        /// Save and export saves the document, then exports it as here. The save itself
        /// (StatsDocument.Save) reads the editor settings, whose window state and docking manager
        /// are WPF types that do not load under Mono, so only the export half runs here.
        /// </summary>
        [Fact]
        public void ExportCompilesTheEditedTableIntoTheModsGameStats()
        {
            // An edit made before export, so the exported text must show 25.
            Cell("WPN_Sword", "Damage").Value = "25";

            // Exports the document's table, passing its file name.
            new StatsExporter(m_Document.Stats).Export(m_Document.FileName);

            // The generated Weapon.txt in the fixture mod's Stats/Generated/Data folder under the
            // game data path.
            var exported = Path.Combine(ToolFramework.Instance.GameDataPath, "Public", StatsProjectFixture.ModName, "Stats", "Generated", "Data", "Weapon.txt");
            var text = File.ReadAllText(exported);
            // Deleted before the assertions, so a failing check does not leave the file behind.
            File.Delete(exported);
            Assert.Contains("new entry \"WPN_Sword\"", text);
            Assert.Contains("data \"Damage\" \"25\"", text);
            Assert.Contains("new entry \"WPN_Dagger\"", text);
        }
    }
}
