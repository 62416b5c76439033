/*
 * Checks that what one run saves in a level shows up in the world outliner of a later run, with
 * each object under the right layer entity. Each test calls FirstRun, then OpenKeep, then Outline,
 * which builds a LevelDocument over the current level. Tests that span two runs save with
 * m_Save.PerformSaveTasks and call NewProcess, then call OpenKeep and Outline again. The light
 * probes are found through MLightProbeManager and looked up in the outline by GUID.
 */
using System;
using System.Linq;
using AlnoTix;
using DortaLor;
using Glasses;
using LSFrameworkPluginCSharp;
using WorldOutlinerPlugin.EoCPluginDataModel;
using WorldOutlinerPlugin.LSFrameworkPluginDataModel;
using WorldOutlinerPlugin.WorldOutliner;
using WorldOutlinerPlugin.WorldOutliner.Commands;
using WorldOutlinerPlugin.WorldOutliner.Documents;
using Xunit;
using Entity = WorldOutlinerPlugin.AlnoTixDataModel.Entity;
using Vector3 = BelraLor.Vector3;

namespace Editor.Tests
{
    /// <summary>
    /// The world outliner on the level that a later run opens with the objects and layers that an
    /// earlier run saved.
    /// </summary>
    public partial class ProjectRunsTests
    {
        /// <summary>
        /// The next run opens Keep, named by the project argument, at its startup level Town; the
        /// spline plugin's Init makes the spline manager that the outliner reads.
        /// </summary>
        void OpenKeep()
        {
            StartRun();
            Assert.True(new EoCPlugin.SplinePlugin().Init());
            // Because the project argument is set before OpenProject, the project opens without
            // the picker; the Answering handler fails the test if an EditorBrowser is shown
            // anyway.
            ToolFramework.Instance.Arguments["project"] = m_Keep;
            Answering<EditorBrowser>(browser => Assert.Fail("The picker showed."), () => GlassesStart.OpenProject(m_Plugins));
            // Exactly one level, Town, must have loaded; an extra level or none fails here.
            Assert.Equal(new[] { "Town" }, m_Loaded);
        }

        /// <summary>
        /// The outline of the loaded level as WOPlugin.OnLevelStarted builds it (its view is WPF).
        /// </summary>
        LevelDocument Outline()
        {
            // The "lslvl" extension chooses the document kind, and the cast throws if the manager
            // returns another document type.
            LevelDocument document = (LevelDocument)new LevelDocumentManager().NewDocument("lslvl");
            // The level is built from m_Game.CurrentLevel at the moment of the call, so objects
            // must exist before Outline is called; the second test places its probe first.
            document.Level = LevelService.CreateLevel(m_Game.CurrentLevel);
            return document;
        }

        [Fact]
        public void ALevelSavedWithObjects_OpensInTheOutliner_WithTheObjectsInTheLevelsLayer()
        {
            FirstRun();
            OpenKeep();

            LevelDocument outline = Outline();
            // Assert.Single checks that the saved level holds exactly one light probe, and returns
            // it.
            MLightProbe probe = Assert.Single(MLightProbeManager.Instance.Objects.Values.OfType<MLightProbe>());
            Assert.IsType<LightProbeEntity>(outline.Level.FindEntity(probe.GUID));
            // Compared by reference: when no sub-layer has been made, the probe's owner is the
            // level's own layer.
            Assert.Same(outline.LocalLevelLayerEntity, outline.Level.FindEntity(probe.GUID).OwnerEntity);
        }

        [Fact]
        public void TwoObjectsMovedIntoANewLayer_AreInThatLayer_WhenTheNextRunOpensTheLevel()
        {
            FirstRun();
            OpenKeep();
            // A second probe at (4, 5, 6) gives two objects to move together.
            EntityRegistry.Instance.CreateObjectAt(m_ProbeRoot, new Vector3(4, 5, 6), true, false);
            LevelDocument outline = Outline();
            // The GUIDs are copied into an array so they can still find the same two objects in
            // the next run's outline.
            Guid[] probes = MLightProbeManager.Instance.Objects.Keys.ToArray();
            Assert.Equal(2, probes.Length);
            // Each probe is selected through an outliner command, so both are in the selection
            // when MoveSelectionToNewLayer runs.
            foreach (Guid probe in probes)
                outline.Commands.Do(new ChangeEntitySelectionCommand(outline.Level.FindEntity(probe), true));
            outline.MoveSelectionToNewLayer();
            Assert.True(m_Save.PerformSaveTasks());
            NewProcess();

            OpenKeep();
            outline = Outline();
            // The owner comes from the new run's outline, not from the one built before the
            // restart.
            Entity layer = outline.Level.FindEntity(probes[0]).OwnerEntity;
            // IsType checks that the owner is a sub-layer; "New Layer 1" is the name the move gave
            // it.
            Assert.Equal("New Layer 1", Assert.IsType<SubLayerEntity>(layer).Name);
            Assert.Same(outline.LocalLevelLayerEntity, layer.OwnerEntity);
            Assert.Same(layer, outline.Level.FindEntity(probes[1]).OwnerEntity);
        }

        [Fact]
        public void AnObjectExportedFromItsLayer_LeavesTheLayer_WhichIsEmptyWhenTheLevelCloses_AndNotSavedWithIt()
        {
            FirstRun();
            OpenKeep();
            LevelDocument outline = Outline();
            MLightProbe probe = Assert.Single(MLightProbeManager.Instance.Objects.Values.OfType<MLightProbe>());
            outline.Commands.Do(new ChangeEntitySelectionCommand(outline.Level.FindEntity(probe.GUID), true));
            outline.MoveSelectionToNewLayer();
            Assert.True(m_Save.PerformSaveTasks());

            // Exporting the probe to the level template "Camp" takes it out of the layer it was
            // moved into.
            Assert.True(m_Plugins.GetPlugin<EoCPlugin.LevelTemplatePlugin>().ExportToLevelTemplate(new[] { probe }, "Camp"));
            Assert.True(m_Save.PerformSaveTasks());
            // Layers.lsx is read from the folder of Town's level template bank.
            string layers = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(MGameObjectController.GetLevelTemplateBank("Town")), "Layers.lsx");
            Assert.Contains("New Layer 1", System.IO.File.ReadAllText(layers));
            // The layer is still written to the file, but it no longer names the probe's GUID.
            Assert.DoesNotContain(probe.GUID.ToString(), System.IO.File.ReadAllText(layers));
            bool warned = false;
            // The handler closes the message box and records that CanLevelUnload showed one about
            // the emptied layer.
            ProjectPluginTests.Answering(box => { warned = true; box.Close(); }, () => new WOPlugin().CanLevelUnload());
            Assert.True(warned);
        }

        [Fact]
        public void ALevelWithoutEmptyLayers_ShowsNoUnnamedLayer_AndClosesWithoutTheEmptyLayersWarning()
        {
            FirstRun();
            OpenKeep();

            LevelDocument outline = Outline();
            // A level saved with no sub-layers gives an outline with no SubLayerEntity anywhere
            // below it.
            Assert.Empty(outline.Level.Descendants.OfType<SubLayerEntity>());
            // What the window's closing asks the world outliner, which InitPlugins adds.
            bool warned = false, closes = false;
            // closes keeps CanLevelUnload's answer; with no empty layers it must allow the unload
            // without showing a box.
            ProjectPluginTests.Answering(box => { warned = true; box.Close(); }, () => closes = new WOPlugin().CanLevelUnload());
            Assert.False(warned);
            Assert.True(closes);
        }
    }
}
