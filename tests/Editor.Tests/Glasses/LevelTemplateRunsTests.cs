/*
 * Exports placed objects into level templates and explodes a placed level template back into its
 * level, each across several runs of the editor. In every run the kept project is opened through
 * the picker that GlassesStart.OpenProject shows; the picker is answered with Open, or with Create
 * for a project that is not there yet. Edits follow, and NewProcess ends the run, so the next run
 * sees only what was saved. Saved returns a level's bank file as text, so the checks look for
 * object GUIDs in that text instead of parsing it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AlnoTix;
using DortaLor;
using EoCPlugin;
using Glasses;
using LSFrameworkPluginCSharp;
using Xunit;
using Vector3 = BelraLor.Vector3;

namespace Editor.Tests
{
    /// <summary>
    /// Level templates over the runs of ProjectRunsTests: objects exported from a level into a
    /// level of their own, and a level template exploded into the level it is placed in. The
    /// export's name comes from a WPF dialog, which Mono can't load: the test hands the name to
    /// what the menu item calls with it.
    /// </summary>
    public partial class ProjectRunsTests
    {
        /// <summary>
        /// A property rather than a field, so each read gets the plugin from whatever m_Plugins
        /// holds at that moment.
        /// </summary>
        LevelTemplatePlugin LevelTemplates
        {
            get { return m_Plugins.GetPlugin<LevelTemplatePlugin>(); }
        }

        static string Saved(string level)
        {
            // File.ReadAllText throws if no bank has been written yet for the level.
            return File.ReadAllText(MGameObjectController.GetLevelTemplateBank(level));
        }

        [Fact]
        public void ObjectsExportedToALevelTemplate_AreSavedInThatLevel_WhichIsOfferedAsStartupLevel_AndOpensWithThemNextRun()
        {
            FirstRun();
            StartRun();
            Answering<EditorBrowser>(browser => Open(browser, m_Keep), () => GlassesStart.OpenProject(m_Plugins));
            // The first run left exactly one probe, and it belongs to the level that opens.
            Entity saved = Assert.Single(MLightProbeManager.Instance.Objects.Values);
            // Of the two new probes, placed is exported together with the saved one, and stays
            // remains in Town.
            Entity placed = EntityRegistry.Instance.CreateObjectAt(m_ProbeRoot, new Vector3(4, 0, 4), true, false);
            Entity stays = EntityRegistry.Instance.CreateObjectAt(m_ProbeRoot, new Vector3(9, 0, 9), true, false);

            // Export to a level template... on the selection, named Harbor.
            SelectionManager.Instance.Select(null, new List<ISelectable> { saved, placed }, true);
            // The name is passed directly, as the export dialog would hand it over.
            Assert.True(LevelTemplates.ExportToLevelTemplate(SelectionManager.Instance.CurrentSelection, "Harbor"));
            SelectionManager.Instance.DeselectAll(null, true);
            // An exported object moves: its GUID is in Harbor's bank and no longer in Town's.
            foreach (Entity exported in new[] { saved, placed })
            {
                Assert.Contains(exported.GUID.ToString(), Saved("Harbor"));
                Assert.DoesNotContain(exported.GUID.ToString(), Saved("Town"));
            }
            Assert.Contains(stays.GUID.ToString(), Saved("Town"));

            // Project > Project Settings... offers Harbor; it becomes the startup level.
            typeof(EoCPlugin.ProjectPlugin).GetMethod("OpenSettings", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(m_Plugins.GetPlugin<EoCPlugin.ProjectPlugin>(), new object[] { null, EventArgs.Empty });
            using (ModSettingsForm settings = Application.OpenForms.OfType<ModSettingsForm>().Single())
            {
                // Find with true searches child controls recursively, and Single requires one
                // combo box with this name.
                ComboBox startupLevel = (ComboBox)settings.Controls.Find("cmbStartupLevel", true).Single();
                Assert.Contains("Harbor", startupLevel.Items.Cast<string>());
                startupLevel.SelectedItem = "Harbor";
                ((Button)settings.Controls.Find("btnSave", true).Single()).PerformClick();
            }
            // Saving the settings here is what makes Harbor the level that the next run loads.
            NewProcess();

            StartRun();
            Answering<EditorBrowser>(browser => Open(browser, m_Keep), () => GlassesStart.OpenProject(m_Plugins));
            // Only the startup level, Harbor, loads in the next run.
            Assert.Equal(new[] { "Harbor" }, m_Loaded);
            // Both exported probes come back; sorting the GUIDs makes the comparison independent
            // of order.
            Assert.Equal(new[] { placed.GUID, saved.GUID }.OrderBy(g => g), MLightProbeManager.Instance.Objects.Keys.OrderBy(g => g));
            // The placed probe keeps the position it was created at.
            Assert.Equal(new Vector3(4, 0, 4), MLightProbeManager.Instance.Objects[placed.GUID].Position);
        }

        [Fact]
        public void ObjectsExportedIntoSavedLevelsThatArentLoaded_JoinTheObjectsThoseLevelsHold_InTheNextRunToo()
        {
            FirstRun();
            StartRun();
            Answering<EditorBrowser>(browser => Open(browser, m_Keep), () => GlassesStart.OpenProject(m_Plugins));
            Entity town = Assert.Single(MLightProbeManager.Instance.Objects.Values);
            // Camp is loaded, so the two new probes are exported from Camp into Town, a saved
            // level that is not loaded, and into Dock, a new level.
            Assert.True(m_Plugins.GetPlugin<LevelPlugin>().LoadLevel("Camp"));
            Entity toTown = EntityRegistry.Instance.CreateObjectAt(m_ProbeRoot, new Vector3(4, 0, 4), true, false);
            Entity toDock = EntityRegistry.Instance.CreateObjectAt(m_ProbeRoot, new Vector3(5, 0, 5), true, false);
            Assert.True(LevelTemplates.ExportToLevelTemplate(new List<ISelectable> { toTown }, "Town"));
            Assert.True(LevelTemplates.ExportToLevelTemplate(new List<ISelectable> { toDock }, "Dock"));

            // Dock again, from Town loaded in between.
            Assert.True(m_Plugins.GetPlugin<LevelPlugin>().LoadLevel("Town"));
            Entity alsoToDock = EntityRegistry.Instance.CreateObjectAt(m_ProbeRoot, new Vector3(6, 0, 6), true, false);
            Assert.True(LevelTemplates.ExportToLevelTemplate(new List<ISelectable> { alsoToDock }, "Dock"));
            NewProcess();

            StartRun();
            Answering<EditorBrowser>(browser => Open(browser, m_Keep), () => GlassesStart.OpenProject(m_Plugins));
            // The level that opens holds its first probe plus the one exported into it.
            Assert.Equal(new[] { town.GUID, toTown.GUID }.OrderBy(g => g), MLightProbeManager.Instance.Objects.Keys.OrderBy(g => g));
            Assert.True(m_Plugins.GetPlugin<LevelPlugin>().LoadLevel("Dock"));
            // Dock holds both probes exported into it, from two different levels.
            Assert.Equal(new[] { toDock.GUID, alsoToDock.GUID }.OrderBy(g => g), MLightProbeManager.Instance.Objects.Keys.OrderBy(g => g));
        }

        [Fact]
        public void ALevelTemplateSavedInALevel_KeepsItsLevelNameAndFlagsInTheNextRun_WhereExplodingIt_PutsItsObjectsIntoTheCurrentLevelsSavedFile()
        {
            // The project's root templates: the probe and a level template.
            Guid levelTemplateRoot = Guid.NewGuid();
            StartRun();
            // The root-template bank of the kept project, under the Public data folder.
            string bank = System.IO.Path.Combine(ToolFramework.Instance.GameDataPath, "Public", m_Keep, "RootTemplates", "RootTemplates.lsx");
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(bank));
            // Two root templates, each written as a Template line with its kind and GUID, followed
            // by a Name line.
            File.WriteAllLines(bank, new[] { "Template\tlightProbe\t" + m_ProbeRoot, "Name\tProbe", "Template\tLevelTemplate\t" + levelTemplateRoot, "Name\tSubLevel" });
            // Create, because this run is the first to open the project.
            Answering<EditorBrowser>(browser => Create(browser, m_Keep), () => GlassesStart.OpenProject(m_Plugins));
            // Town's folder must exist before LoadLevel; ProjectPath uses backslashes, which are
            // replaced with the platform separator.
            Directory.CreateDirectory(new LevelObject(m_Keep, "Town").ProjectPath.Replace('\\', System.IO.Path.DirectorySeparatorChar));
            Assert.True(m_Plugins.GetPlugin<LevelPlugin>().LoadLevel("Town"));
            Entity[] probes = { EntityRegistry.Instance.CreateObjectAt(m_ProbeRoot, new Vector3(1, 0, 0), true, false), EntityRegistry.Instance.CreateObjectAt(m_ProbeRoot, new Vector3(2, 0, 0), true, false) };
            SelectionManager.Instance.Select(null, new List<ISelectable>(probes), true);
            // The two probes become Harbor's objects before the level template that refers to
            // Harbor is placed.
            Assert.True(LevelTemplates.ExportToLevelTemplate(SelectionManager.Instance.CurrentSelection, "Harbor"));

            // The level template placed in Town, its Level Name typed as Harbor and made persistent
            // in the side bar's grid: the Level Name's list offers the project's levels, and typed
            // text that is no level gives no name.
            MLevelTemplate harbor = (MLevelTemplate)EntityRegistry.Instance.CreateObjectAt(levelTemplateRoot, new Vector3(0, 0, 0), true, false);
            GridItem levelName = PlacedObjectValuesTests.SideBarRow("Level Name", harbor);
            // The offered values are the project's two levels, sorted so the comparison does not
            // depend on their order.
            Assert.Equal(new[] { "Harbor", "Town" }, levelName.PropertyDescriptor.Converter.GetStandardValues((ITypeDescriptorContext)levelName).Cast<string>().OrderBy(l => l));
            PlacedObjectValuesTests.Type(levelName, "Nowhere");
            // Text that names no level leaves SubLevelName empty.
            Assert.Equal("", harbor.SubLevelName);
            PlacedObjectValuesTests.Type(levelName, "Harbor");
            harbor.Persistent = true;
            // The save must succeed, and Town's bank must then hold the level template.
            Assert.True(m_Save.PerformSaveTasks());
            Assert.Contains(harbor.GUID.ToString(), Saved("Town"));
            NewProcess();

            // The next run: Town comes back with the level template and Harbor's objects.
            StartRun();
            Answering<EditorBrowser>(browser => Open(browser, m_Keep), () => GlassesStart.OpenProject(m_Plugins));
            Assert.True(m_Plugins.GetPlugin<LevelPlugin>().LoadLevel("Town"));
            harbor = (MLevelTemplate)Assert.Single(MLevelTemplateManager.Instance.Objects.Values);
            // The next run keeps the level name and the persistent flag; IsStartingActive also
            // comes back true, although this test never sets it.
            Assert.Equal(new object[] { "Harbor", true, true }, new object[] { harbor.SubLevelName, harbor.Persistent, harbor.IsStartingActive });

            // Explode Level on the selected level template.
            SelectionManager.Instance.Select(null, new List<ISelectable> { harbor }, true);
            // ExplodeLevelClicked is non-public, invoked with null sender and arguments; it acts
            // on the current selection.
            typeof(LevelTemplatePlugin).GetMethod("ExplodeLevelClicked", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(LevelTemplates, new object[] { null, null });
            SelectionManager.Instance.DeselectAll(null, true);
            // Exploding removes the level template, both from the manager and from Town's bank.
            Assert.Empty(MLevelTemplateManager.Instance.Objects);
            Assert.DoesNotContain(harbor.GUID.ToString(), Saved("Town"));
            foreach (Entity probe in probes)
            {
                // The probes move from Harbor's bank into Town's.
                Assert.Contains(probe.GUID.ToString(), Saved("Town"));
                Assert.DoesNotContain(probe.GUID.ToString(), Saved("Harbor"));
            }
        }
    }
}
