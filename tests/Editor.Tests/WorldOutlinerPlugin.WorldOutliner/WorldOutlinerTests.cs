/*
 * Builds a world outliner level document on top of shared singletons: a service manager set on
 * ToolFramework, the spline manager made by SplinePlugin.Init, and two light probes registered
 * with the light probe and layer managers. One probe sits on the root layer and the other on a
 * "Lights" layer. The level is created after all of that, so its entity tree already holds the
 * probes and layers. The tests rename, filter and refile the probes through the document's command
 * stack, check both the tree and the layer manager, and undo each step. Dispose takes the probes
 * and layers back out of the shared managers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using AlnoTix;
using BelraLor;
using DortaLor;
using WorldOutlinerPlugin.AlnoTixDataModel;
using WorldOutlinerPlugin.EoCPluginDataModel;
using WorldOutlinerPlugin.LSFrameworkPluginDataModel;
using WorldOutlinerPlugin.WorldOutliner;
using WorldOutlinerPlugin.WorldOutliner.Commands;
using WorldOutlinerPlugin.WorldOutliner.Documents;
using Xunit;
using Entity = WorldOutlinerPlugin.AlnoTixDataModel.Entity;

namespace Editor.Tests
{
    /// <summary>
    /// The world outliner's level document, built as WOPlugin builds it when a level starts, from
    /// light probes placed through the light probe manager and filed by the layer manager.
    /// </summary>
    [Collection("AlnoTix framework")]
    public unsafe class WorldOutlinerTests : IDisposable
    {
        /// <summary>
        /// The probes' level field and the created level both use this name, so the probes belong
        /// to this level.
        /// </summary>
        private const string Level = "OutlinerLevel";
        /// <summary>
        /// Every probe made by AddProbe, so Dispose can take each one out of both managers.
        /// </summary>
        private readonly List<MLightProbe> m_Probes = new List<MLightProbe>();
        /// <summary>
        /// Id of the "Lights" sub-layer, fresh for each test.
        /// </summary>
        private readonly Guid m_LightsLayer = Guid.NewGuid();
        private readonly MLightProbe m_Loose;
        private readonly MLightProbe m_Layered;
        private readonly LevelDocument m_Document;

        public WorldOutlinerTests()
        {
            ServiceManager serviceManager = new ServiceManager();
            ToolFramework.Instance.ServiceManagerInstance = serviceManager;
            serviceManager.AddService(ToolFramework.Instance.MessageService);
            // The error service is added switched off.
            serviceManager.AddService(new ErrorService { Enabled = false });

            // The spline plugin's Init makes the spline manager that the outliner reads.
            new EoCPlugin.SplinePlugin().Init();
            // The root layer is made active first, so the loose probe added as a template next
            // lands on it with an empty layer list, which the move tests check after undo.
            MLayerManager.Instance.SetLayerActive(MLayerManager.Instance.GetRootLayerId());
            m_Loose = AddProbe("Probe_Loose");
            MLayerManager.Instance.AddTemplate(m_Loose);
            m_Layered = AddProbe("Probe_Layered");
            // The Lights layer is made under the root before the layered probe is assigned to it.
            MLayerManager.Instance.EnsureLayerExists(MLayerManager.Instance.GetRootLayerId(), m_LightsLayer, "Lights");
            MLayerManager.Instance.SetLayersForTemplate(m_Layered, new List<Guid> { m_LightsLayer });

            // "lslvl" selects the level document's factory by extension.
            m_Document = (LevelDocument)new LevelDocumentManager().NewDocument("lslvl");
            // The level is created last, after the probes and layers exist, and its tree lists
            // them.
            m_Document.Level = LevelService.CreateLevel(Level);
        }

        public void Dispose()
        {
            foreach (MLightProbe probe in m_Probes)
            {
                MLayerManager.Instance.RemoveTemplate(probe);
                MLightProbeManager.Instance.RemoveObject(probe);
            }
            // Sub-layers in the tree include any the tests add, such as "New Layer 1", so each is
            // removed by its id before the Lights layer.
            foreach (LayerEntity layer in m_Document.Level.Descendants.OfType<SubLayerEntity>())
                MLayerManager.Instance.RemoveLayer(layer.Id);
            MLayerManager.Instance.RemoveLayer(m_LightsLayer);
        }

        // A light probe of the level on a template of the engine stand-in.
        private MLightProbe AddProbe(string name)
        {
            // The template is allocated in unmanaged memory and zeroed by assigning a new struct,
            // then reached through its game object part to set the name and level fields.
            ls.LightProbeTemplate* template = (ls.LightProbeTemplate*)Marshal.AllocHGlobal(sizeof(ls.LightProbeTemplate));
            *template = new ls.LightProbeTemplate();
            ls.GameObjectTemplate* gameObject = (ls.GameObjectTemplate*)template;
            // The string fields hold raw byte pointers, so the name and level are copied in as
            // ANSI strings in unmanaged memory.
            gameObject->mName.mData = (sbyte*)Marshal.StringToHGlobalAnsi(name);
            gameObject->mLevelName.mData = (sbyte*)Marshal.StringToHGlobalAnsi(Level);
            MLightProbe probe = new MLightProbe(MLightProbeManager.Instance, gameObject);
            MLightProbeManager.Instance.AddObject(probe, false);
            m_Probes.Add(probe);
            return probe;
        }

        private Entity Find(MLightProbe probe)
        {
            // Lookup is by the probe's GUID, so it still works after a rename.
            return m_Document.Level.FindEntity(probe.GUID);
        }

        [Fact]
        public void LevelTree_HoldsTheLevelLayer_ItsSubLayers_AndTheObjectsInThem()
        {
            LocalLevelLayerEntity levelLayer = m_Document.LocalLevelLayerEntity;
            // The level layer takes the level's name and is active, as the root layer was made
            // active in the constructor.
            Assert.Equal(Level, levelLayer.Name);
            Assert.True(levelLayer.IsActive);

            Entity loose = Find(m_Loose);
            Assert.IsType<LightProbeEntity>(loose);
            Assert.Same(levelLayer, loose.OwnerEntity);

            Entity layered = Find(m_Layered);
            SubLayerEntity lights = Assert.IsType<SubLayerEntity>(layered.OwnerEntity);
            Assert.Equal("Lights", lights.Name);
            Assert.Same(levelLayer, lights.OwnerEntity);

            // The text filter hides the objects whose name misses a word.
            m_Document.Level.TextFilter = "layered";
            // The filter ignores case: "layered" is found in "Probe_Layered" but not in
            // "Probe_Loose".
            Assert.False(loose.IsVisible);
            Assert.True(layered.IsVisible);
        }

        [Fact]
        public void Rename_RenamesThePlacedObject_AndUndoRestoresIt()
        {
            Entity entity = Find(m_Loose);

            // The command renames the placed probe as well as the outliner entity, and one Undo
            // restores both.
            m_Document.Commands.Do(new ChangeEntityNameCommand(entity, "Probe_Renamed"));
            Assert.Equal("Probe_Renamed", m_Loose.Name);
            Assert.Equal("Probe_Renamed", entity.Name);

            m_Document.Commands.Undo();
            Assert.Equal("Probe_Loose", m_Loose.Name);
            Assert.Equal("Probe_Loose", entity.Name);
        }

        [Fact]
        public void MoveSelectionToActiveLayer_RefilesTheObject_AndUndoMovesItBack()
        {
            Entity entity = Find(m_Loose);
            SubLayerEntity lights = (SubLayerEntity)Find(m_Layered).OwnerEntity;
            // The level layer is switched off and Lights switched on, each as an undoable command,
            // so the move targets Lights.
            m_Document.Commands.Do(new ChangeLayerEntityActiveFlagCommand(m_Document.LocalLevelLayerEntity, false));
            m_Document.Commands.Do(new ChangeLayerEntityActiveFlagCommand(lights, true));
            m_Document.Commands.Do(new ChangeEntitySelectionCommand(entity, true));

            m_Document.MoveSelectionToActiveLayer();
            Assert.Same(lights, entity.OwnerEntity);
            Assert.Equal(new List<Guid> { m_LightsLayer }, MLayerManager.Instance.GetLayersForTemplate(m_Loose));

            // One Undo reverses the move in both the tree and the layer manager, so the probe goes
            // back to the level layer with an empty layer list.
            m_Document.Commands.Undo();
            Assert.Same(m_Document.LocalLevelLayerEntity, entity.OwnerEntity);
            Assert.Empty(MLayerManager.Instance.GetLayersForTemplate(m_Loose));
        }

        [Fact]
        public void MoveSelectionToNewLayer_AddsTheLayer_AndUndoRemovesItAgain()
        {
            Entity entity = Find(m_Loose);
            m_Document.Commands.Do(new ChangeEntitySelectionCommand(entity, true));

            // The new layer is named "New Layer 1" and placed under the level layer; undo detaches
            // it, leaving its Owner null.
            m_Document.MoveSelectionToNewLayer();
            SubLayerEntity layer = Assert.IsType<SubLayerEntity>(entity.OwnerEntity);
            Assert.Equal("New Layer 1", layer.Name);
            Assert.Same(m_Document.LocalLevelLayerEntity, layer.OwnerEntity);
            Assert.Equal(new List<Guid> { layer.Id }, MLayerManager.Instance.GetLayersForTemplate(m_Loose));

            m_Document.Commands.Undo();
            Assert.Same(m_Document.LocalLevelLayerEntity, entity.OwnerEntity);
            Assert.Null(layer.Owner);
            Assert.Empty(MLayerManager.Instance.GetLayersForTemplate(m_Loose));
        }
    }
}
