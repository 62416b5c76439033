using System;
using System.IO;
using System.Linq;
using AlnoTix;
using DortaLor;
using Journal.JournalEditor.Compilers.JournalToExcelCompiler;
using Journal.JournalEditor.MVVM.ViewModels.Editor;
using Journal.JournalEditor.MVVM.ViewModels.Editor.Pages;
using Journal.JournalEditor.MVVM.ViewModels.Journal.Marker;
using Journal.JournalEditor.MVVM.ViewModels.Journal.Objective;
using Journal.JournalEditor.MVVM.ViewModels.Project;
using Xunit;
using Model = EoCPlugin.JournalDataModel;

namespace Editor.Tests
{
    /// <summary>
    /// The journal editor's view models on a journal project read from a scratch folder, as the
    /// editor builds them (JournalProjectContainer.Initialize). Errors go to the framework's message
    /// service, hence the collection.
    /// </summary>
    [Collection("AlnoTix framework")]
    public sealed class JournalEditorTests : IDisposable
    {
        private readonly string m_Folder;
        private readonly Model.JournalProjectContainer m_Models;
        private readonly Model.JournalProject m_Model;
        private readonly JournalProject m_Project;
        /// <summary>
        /// The game data path is captured before the constructor changes it, so Dispose can put it
        /// back.
        /// </summary>
        private readonly string m_OldGameDataPath = ToolFramework.Instance.GameDataPath;

        public JournalEditorTests()
        {
            // The folder name is unique per test instance, so no test sees another's files.
            m_Folder = Path.Combine(Path.GetTempPath(), "journal-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(m_Folder);
            // The active mod's journal, if one is loaded, is looked for in the game data.
            ToolFramework.Instance.GameDataPath = m_Folder;
            m_Models = new Model.JournalProjectContainer();
            m_Model = m_Models.AddProject("JournalTests", m_Folder, true);
            // Broadcast values 1 and 2 are set here; PastingACellWritesOnlyThatField checks
            // MarkerB's 2.
            AddMarker("MarkerA", "LevelA", "Find the hidden door", 1);
            AddMarker("MarkerB", "LevelB", "Another text", 2);
            // ObjectiveA has priority 3 and references both markers; Copy writes them as "MarkerA,
            // MarkerB".
            AddObjective("ObjectiveA", "Open the door", 3, "MarkerA", "MarkerB");
            AddObjective("ObjectiveB", "Other", 1);

            var projects = new JournalProjectContainer(null, m_Models);
            projects.Initialize();
            // The view-model project is matched by reference to the model made above; Single
            // throws if none or several match.
            m_Project = projects.Items.Single(project => project.Model == m_Model);
        }

        public void Dispose()
        {
            ToolFramework.Instance.GameDataPath = m_OldGameDataPath;
            Directory.Delete(m_Folder, true);
        }

        private void AddMarker(string id, string level, string text, uint broadcast)
        {
            // NextMarkerIndex gives the new marker its index before it is added to the container.
            var marker = new Model.JournalMarker(m_Model.MarkerContainer.NextMarkerIndex, m_Model.MarkerContainer);
            marker.MarkerID.Value = id;
            marker.MarkerLevel.Value = level;
            marker.DisplayText.ReferenceString = text;
            marker.MarkerBroadcast.Value = broadcast;
            // A refused add fails the constructor, so no test runs on a partly built project.
            Assert.True(m_Model.MarkerContainer.AddMarker(marker));
        }

        private void AddObjective(string id, string text, int priority, params string[] markers)
        {
            var objective = new Model.JournalObjective(m_Model.ObjectiveContainer.NextObjectiveIndex, m_Model.ObjectiveContainer);
            objective.ObjectiveID.Value = id;
            objective.Description.ReferenceString = text;
            objective.Priority.Value = priority;
            objective.Markers.Strings.AddRange(markers);
            Assert.True(m_Model.ObjectiveContainer.AddObjective(objective));
        }

        private JournalObjective Objective(string id)
        {
            // Single throws if no objective, or more than one, has the key.
            return m_Project.ObjectiveContainer.Items.Single(objective => objective.ObjectiveID.Key == id);
        }

        private JournalMarker Marker(string id)
        {
            return m_Project.MarkerContainer.Items.Single(marker => marker.MarkerID.Key == id);
        }

        private static string Copy(Journal.JournalEditor.MVVM.ViewModels.AbstractItemViewModel item)
        {
            var writer = new StringWriter();
            // Compile writes the item's text into the StringWriter, which is returned as a string.
            new JournalToExcelCompiler(item).Compile(writer);
            return writer.ToString();
        }

        [Fact]
        public void CopiesARowAsTabSeparatedTextAndPastesItOntoAnotherRow()
        {
            string row = Copy(Objective("ObjectiveA"));
            // The columns are ID, description, priority, and markers joined by ", ".
            Assert.Equal("ObjectiveA\tOpen the door\t3\tMarkerA, MarkerB", row);

            // The key of the other row stays (ObjectiveA is taken); its other cells change.
            Assert.True(new JournalToExcelCompiler(Objective("ObjectiveB")).Decompile(row));
            // Every cell except the key now matches ObjectiveA.
            Assert.Equal("ObjectiveB\tOpen the door\t3\tMarkerA, MarkerB", Copy(Objective("ObjectiveB")));
            // The paste reaches the model, not only the view model.
            Assert.Equal(3, m_Model.ObjectiveContainer.Items["ObjectiveB"].Priority.Value);
        }

        [Fact]
        public void PastingACellWritesOnlyThatField()
        {
            JournalMarker target = Marker("MarkerB");
            Assert.True(new JournalToExcelCompiler(target.MarkerBroadcast).Decompile("User"));
            Assert.Equal(2u, m_Model.MarkerContainer.Items["MarkerB"].MarkerBroadcast.Value);
            // The level cell next to the pasted one is unchanged.
            Assert.Equal("LevelB", target.MarkerLevel.Value);

            // A row of the wrong width is refused and leaves the row as it was.
            Assert.False(new JournalToExcelCompiler(target).Decompile("MarkerC\tLevelC"));
            // The refused two-cell row did not change the key.
            Assert.Equal("MarkerB", target.MarkerID.Key);
        }

        [Fact]
        public void EditsAnObjectiveOnItsPageAndSavesTheDefinitions()
        {
            // This is a new editor over the same models, so its project is found again by its
            // model.
            var editor = new JournalEditor(m_Models);
            editor.Projects.Initialize();
            JournalProject project = editor.Projects.Items.Single(item => item.Model == m_Model);

            // OpenEditor makes the objective page the current page.
            Assert.True(project.ObjectiveContainer.OpenEditor());
            var page = (JournalObjectivePage)editor.Pages.CurrentPage;
            // The added row gets a generated key and becomes the selected item.
            page.AddRowCommand.Execute(null);
            var objective = (JournalObjective)page.SelectedItem;
            Assert.Equal("NewObjective_000", objective.ObjectiveID.Key);

            objective.Priority.Value = 7;
            Assert.True(page.HasChanges);
            // Saving clears the page's HasChanges flag.
            editor.SavePagesCommand.Execute(false);
            Assert.False(page.HasChanges);

            // The saved file holds the edit: a fresh read of the folder finds it.
            var reread = new Model.JournalProjectContainer().AddProject("Reread", m_Folder, false);
            // The new row's priority is read from the saved files, not from the models in memory.
            Assert.Equal(7, reread.ObjectiveContainer.Items["NewObjective_000"].Priority.Value);
        }

        /// <summary>
        /// The editor as its toolbar button builds it, on the loaded mod and the mod it depends on:
        /// the active mod's journal saves, its dependency's stays read-only.
        /// </summary>
        [Fact]
        public unsafe void SavesTheActiveModsJournalAndNotItsDependencys()
        {
            // The path set by the constructor is saved again here, and the finally block restores
            // it.
            string oldGameDataPath = ToolFramework.Instance.GameDataPath;
            ToolFramework.Instance.GameDataPath = m_Folder + "/";
            try
            {
                // Init is asserted because the module calls below use FrameworkPlugin.ModManager.
                Assert.True(new FrameworkPlugin().Init());
                // Names with fresh GUIDs keep the modules of one run apart from any other run's.
                string baseName = "JournalBase" + Guid.NewGuid().ToString("N");
                string activeName = "JournalMod" + Guid.NewGuid().ToString("N");
                string activeGuid = Guid.NewGuid().ToString();
                ls.Module* dependency = ls.Globals.ModuleManager_CreateModule(FrameworkPlugin.ModManager, baseName, "Adventure", Guid.NewGuid().ToString());
                ls.Module* active = ls.Globals.ModuleManager_CreateModule(FrameworkPlugin.ModManager, activeName, "Add-on", activeGuid);
                // The "Add-on" module depends on the "Adventure" one, and only the add-on is
                // loaded, by its GUID.
                ls.Globals.Module_AddDependency(active, dependency);
                Assert.True(ls.Globals.LoadModule(FrameworkPlugin.ModManager, activeGuid));

                var editor = new JournalEditor(new Model.JournalProjectContainer());
                editor.Projects.Initialize();
                // The editor lists a project for each module, the dependency first.
                Assert.Equal(new[] { baseName, activeName }, editor.Projects.Items.Select(item => item.Model.Name));
                // The dependency's journal cannot be saved.
                Assert.False(editor.Projects.Items[0].Model.CanSave);
                JournalProject project = editor.Projects.Items[1];

                Assert.True(project.ObjectiveContainer.OpenEditor());
                var page = (JournalObjectivePage)editor.Pages.CurrentPage;
                page.AddRowCommand.Execute(null);
                ((JournalObjective)page.SelectedItem).Priority.Value = 4;
                editor.SavePagesCommand.Execute(true);
                Assert.False(page.HasChanges);

                // The saved row is read back from the active module's journal folder.
                var reread = new Model.JournalProjectContainer().AddProject("Reread", Model.JournalProjectContainer.GetJournalFolder(activeName), false);
                Assert.Equal(4, reread.ObjectiveContainer.Items["NewObjective_000"].Priority.Value);
            }
            finally
            {
                ToolFramework.Instance.GameDataPath = oldGameDataPath;
            }
        }

        [Fact]
        public void ReloadingTheSavedDefinitionsUndoesAnUnsavedEdit()
        {
            // Saving first writes the file that the reload will read.
            Assert.True(m_Model.SaveMarkerDefinitions());
            JournalMarker marker = Marker("MarkerA");
            marker.MarkerLevel.Value = "Edited";
            // Renaming the key moves the marker to the new key in the model's container, as the
            // next line checks.
            marker.MarkerID.Key = "MarkerRenamed";
            Assert.True(m_Model.MarkerContainer.Items.ContainsKey("MarkerRenamed"));

            // What the page's reload does once the user drops the changes.
            Assert.True(m_Model.ReloadMarkerDefinitions());
            // The view models are reloaded after the model, so they are rebuilt from the saved
            // definitions.
            m_Project.MarkerContainer.Reload();
            Assert.Equal("LevelA", Marker("MarkerA").MarkerLevel.Value);
            // The rename is undone: MarkerA is back and MarkerRenamed is gone.
            Assert.False(m_Model.MarkerContainer.Items.ContainsKey("MarkerRenamed"));
        }
    }
}
