namespace WorldOutlinerPlugin.WorldOutliner
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using EoCPlugin;

    using DortaLor;

    using AlnoTix;

    using WorldOutlinerPlugin.EoCPluginDataModel;
    using WorldOutlinerPlugin.LSFrameworkPluginDataModel;
    using WorldOutlinerPlugin.AlnoTixDataModel;

    using Entity = WorldOutlinerPlugin.AlnoTixDataModel.Entity;

    internal static class LevelService
    {
        private static bool activeSet;

        /// <summary>
        /// Create a new entity for an entire level.
        /// </summary>
        /// <param name="levelName">
        /// Name of the current level
        /// </param>
        /// <returns>
        /// A new level entity.
        /// </returns>
        internal static LevelEntity CreateLevel(string levelName)
        {
            // Keep the caller's IgnoreModifications value so it can be put back at the end. The
            // flag stays on while the tree is built.
            var state = MLayerManager.Instance.IgnoreModifications;
            MLayerManager.Instance.IgnoreModifications = true;
            try
            {
            // activeSet is static and shared by EnsureLayers and EnsureEmptyLayers, so it is reset
            // for every build. Without this, a layer marked active in an earlier build would stop
            // any layer from being marked in this one.
            activeSet = false;

            MLayerManager.Instance.IsLocalDataDirty();
            if (string.IsNullOrEmpty(levelName))
            {
                throw new ArgumentNullException("levelName");
            }
            // The root node starts expanded. The local level layer below it is owned by the root's
            // container, so every object of this level ends up under this single node.
            var levelEntity = new LevelEntity { Name = levelName, IsExpanded = true };
            var levelLayer = new LocalLevelLayerEntity { Name = levelName, Owner = levelEntity.Container, IsExpanded = true };

            // Each Create call files its objects under the layer path the layer manager reports.
            // Sub-layers are made on first use and reused after that, so the order of these calls
            // only decides which pass creates a shared layer first.
            CreateWallConstructions(levelEntity, levelLayer);
            CreateTriggers(levelEntity, levelLayer);
            CreateCharacters(levelEntity, levelLayer);
            CreateItems(levelEntity, levelLayer);
            CreateLevelTemplates(levelEntity, levelLayer);
            CreateDecals(levelEntity, levelLayer);
            CreateDummies(levelEntity, levelLayer);
            CreateLightProbes(levelEntity, levelLayer);
            CreatePointLights(levelEntity, levelLayer);
            CreateReferences(levelEntity, levelLayer);
            CreateSplines(levelEntity, levelLayer);
            CreateText3Ds(levelEntity, levelLayer);
            // This runs after all objects are placed, so it only adds the layers that hold no
            // objects. Without it, empty layers would not appear in the tree.
            EnsureEmptyLayers(levelLayer);

            // Filters run once the whole tree is built, so they see every node.
            levelEntity.ApplyFilters();
            // If no sub-layer matched the active layer id, the level's own layer is marked active
            // instead. This means one node is always active.
            if (!activeSet)
            {
                levelLayer.IsActive = true;
            }

            return levelEntity;
            }
            finally
            {
                // The flag is cleared only if it was off on entry. A caller that had it on keeps it
                // on.
                if (!state)
                {
                    MLayerManager.Instance.IgnoreModifications = false;
                }
            }
        }

        /// <summary>
        /// Create the entities for wall constructions.
        /// </summary>
        /// <param name="levelEntity">
        /// Level entity that contains all data from the current environment.
        /// </param>
        /// <param name="owner">
        /// Owner of the temp list of all entities.
        /// </param>
        private static void CreateWallConstructions(LevelEntity levelEntity, Entity owner)
        {
            foreach (var data in MWallManager.Instance.Objects.Values)
            {
                var layerEntity = GetOrCreateLayerForEntity(levelEntity, owner, data as MGameObjectTemplate);

                var wc = new WallConstructionEntity(data as MWallConstruction) { Owner = layerEntity.Container };
                // Each object takes its hidden and locked state from the layer it was placed in,
                // not from its own data.
                wc.IsHiddenInScene = layerEntity.IsHiddenInScene;
                wc.IsLocked = layerEntity.IsLocked;
            }
        }

        /// <summary>
        /// Create the entities for EoC triggers.
        /// </summary>
        /// <param name="levelEntity">
        /// Level entity that contains all data from the current environment.
        /// </param>
        /// <param name="owner">
        /// Owner of the temp list of all entities.
        /// </param>
        private static void CreateTriggers(LevelEntity levelEntity, Entity owner)
        {
            foreach (var data in MTriggerManager.Instance.Objects.Values)
            {
                var layerEntity = GetOrCreateLayerForEntity(levelEntity, owner, data as MGameObjectTemplate);

                var characterEntity = new TriggerEntity(data as MEoCTrigger);
                characterEntity.Owner = layerEntity.Container;
                characterEntity.IsHiddenInScene = layerEntity.IsHiddenInScene;
                characterEntity.IsLocked = layerEntity.IsLocked;
            }
        }

        /// <summary>
        /// Create the entities for EoC characters.
        /// </summary>
        /// <param name="levelEntity">
        /// Level entity that contains all data from the current environment.
        /// </param>
        /// <param name="owner">
        /// Owner of the temp list of all entities.
        /// </param>
        private static void CreateCharacters(LevelEntity levelEntity, Entity owner)
        {
            foreach (var data in MCharacterManager.Instance.Objects.Values)
            {
                var layerEntity = GetOrCreateLayerForEntity(levelEntity, owner, data as MGameObjectTemplate);

                var characterEntity = new CharacterEntity(data as MCharacter);
                characterEntity.Owner = layerEntity.Container;
                characterEntity.IsHiddenInScene = layerEntity.IsHiddenInScene;
                characterEntity.IsLocked = layerEntity.IsLocked;
            }
        }

        /// <summary>
        /// Create the entities for EoC items.
        /// </summary>
        /// <param name="levelEntity">
        /// Level entity that contains all data from the current environment.
        /// </param>
        /// <param name="owner">
        /// Owner of the temp list of all entities.
        /// </param>
        private static void CreateItems(LevelEntity levelEntity, Entity owner)
        {
            foreach (var data in MItemManager.Instance.Objects.Values)
            {
                var layerEntity = GetOrCreateLayerForEntity(levelEntity, owner, data as MGameObjectTemplate);

                // The scenery test comes first, so scenery objects get a SceneryEntity. Anything
                // that is neither scenery nor an item gets no node.
                var scenery = data as MScenery;
                if (scenery != null)
                {
                    var sceneryEntity = new SceneryEntity(scenery);
                    sceneryEntity.Owner = layerEntity.Container;
                    sceneryEntity.IsHiddenInScene = layerEntity.IsHiddenInScene;
                    sceneryEntity.IsLocked = layerEntity.IsLocked;
                }
                else
                {
                    var item = data as MItem;
                    if (item != null)
                    {
                        var itemEntity = new ItemEntity(item);
                        itemEntity.Owner = layerEntity.Container;
                        itemEntity.IsHiddenInScene = layerEntity.IsHiddenInScene;
                        itemEntity.IsLocked = layerEntity.IsLocked;
                    }
                }
            }
        }

        /// <summary>
        /// Create the entities for EoC level templates.
        /// </summary>
        /// <param name="levelEntity">
        /// Level entity that contains all data from the current environment.
        /// </param>
        /// <param name="owner">
        /// Owner of the temp list of all entities.
        /// </param>
        private static void CreateLevelTemplates(LevelEntity levelEntity, Entity owner)
        {
            foreach (var data in MLevelTemplateManager.Instance.Objects.Values)
            {
                var levelLayer = GetOrCreateLayerForEntity(levelEntity, owner, data as MGameObjectTemplate);

                var levelTemplateEntity = new LevelTemplateEntity(data as MLevelTemplate);
                levelTemplateEntity.Owner = levelLayer.Container;
                levelTemplateEntity.IsHiddenInScene = levelLayer.IsHiddenInScene;
                levelTemplateEntity.IsLocked = levelLayer.IsLocked;
            }
        }

        /// <summary>
        /// Create the entities for decals.
        /// </summary>
        /// <param name="levelEntity">
        /// Level entity that contains all data from the current environment.
        /// </param>
        /// <param name="owner">
        /// Owner of the temp list of all entities.
        /// </param>
        private static void CreateDecals(LevelEntity levelEntity, Entity owner)
        {
            foreach (var data in MDecalManager.Instance.Objects.Values)
            {
                var layerEntity = GetOrCreateLayerForEntity(levelEntity, owner, data as MGameObjectTemplate);

                var decalEntity = new DecalEntity(data as MDecal);
                decalEntity.Owner = layerEntity.Container;
                decalEntity.IsHiddenInScene = layerEntity.IsHiddenInScene;
                decalEntity.IsLocked = layerEntity.IsLocked;
            }
        }

        /// <summary>
        /// Create the entities for dummy objects.
        /// </summary>
        /// <param name="levelEntity">
        /// Level entity that contains all data from the current environment.
        /// </param>
        /// <param name="owner">
        /// Owner of the temp list of all entities.
        /// </param>
        private static void CreateDummies(LevelEntity levelEntity, Entity owner)
        {
            foreach (var data in MDummyManager.Instance.Objects.Values)
            {
                var layerEntity = GetOrCreateLayerForEntity(levelEntity, owner, data as MGameObjectTemplate);

                var dummyEntity = new DummyEntity(data as MDummy);
                dummyEntity.Owner = layerEntity.Container;
                dummyEntity.IsHiddenInScene = layerEntity.IsHiddenInScene;
                dummyEntity.IsLocked = layerEntity.IsLocked;
            }
        }

        /// <summary>
        /// Create the entities for light probes.
        /// </summary>
        /// <param name="levelEntity">
        /// Level entity that contains all data from the current environment.
        /// </param>
        /// <param name="owner">
        /// Owner of the temp list of all entities.
        /// </param>
        private static void CreateLightProbes(LevelEntity levelEntity, Entity owner)
        {
            foreach (var data in MLightProbeManager.Instance.Objects.Values)
            {
                var layerEntity = GetOrCreateLayerForEntity(levelEntity, owner, data as MGameObjectTemplate);

                var lightProbeEntity = new LightProbeEntity(data as MLightProbe);
                lightProbeEntity.Owner = layerEntity.Container;
                lightProbeEntity.IsHiddenInScene = layerEntity.IsHiddenInScene;
                lightProbeEntity.IsLocked = layerEntity.IsLocked;
            }
        }

        /// <summary>
        /// Create the entities for Point lights.
        /// </summary>
        /// <param name="levelEntity">
        /// Level entity that contains all data from the current environment.
        /// </param>
        /// <param name="owner">
        /// Owner of the temp list of all entities.
        /// </param>
        private static void CreatePointLights(LevelEntity levelEntity, Entity owner)
        {
            foreach (var data in MLightManager.Instance.Objects.Values)
            {
                var layerEntity = GetOrCreateLayerForEntity(levelEntity, owner, data as MGameObjectTemplate);

                var pointLightEntity = new PointLightEntity(data as MPointLight);
                pointLightEntity.Owner = layerEntity.Container;
                pointLightEntity.IsHiddenInScene = layerEntity.IsHiddenInScene;
                pointLightEntity.IsLocked = layerEntity.IsLocked;
            }
        }

        /// <summary>
        /// Create the entities for EoC references.
        /// </summary>
        /// <param name="levelEntity">
        /// Level entity that contains all data from the current environment.
        /// </param>
        /// <param name="owner">
        /// Owner of the temp list of all entities.
        /// </param>
        private static void CreateReferences(LevelEntity levelEntity, Entity owner)
        {
            foreach (var data in MReferenceManager.Instance.Objects.Values)
            {
                var layerEntity = GetOrCreateLayerForEntity(levelEntity, owner, data as MGameObjectTemplate);

                var refEntity = new ReferenceEntity(data as MReference);
                refEntity.Owner = layerEntity.Container;
                refEntity.IsHiddenInScene = layerEntity.IsHiddenInScene;
                refEntity.IsLocked = layerEntity.IsLocked;
            }
        }

        /// <summary>
        /// Create the entities for EoC splines.
        /// </summary>
        /// <param name="levelEntity">
        /// Level entity that contains all data from the current environment.
        /// </param>
        /// <param name="owner">
        /// Owner of the temp list of all entities.
        /// </param>
        private static void CreateSplines(LevelEntity levelEntity, Entity owner)
        {
            foreach (var data in MSplineTool.Instance.Objects.Values)
            {
                var layerEntity = GetOrCreateLayerForEntity(levelEntity, owner, data as MGameObjectTemplate);

                var splineEntity = new SplineEntity(data as MEoCSpline);
                splineEntity.Owner = layerEntity.Container;
                splineEntity.IsHiddenInScene = layerEntity.IsHiddenInScene;
                splineEntity.IsLocked = layerEntity.IsLocked;
            }
        }

        /// <summary>
        /// Create the entities for text3Ds.
        /// </summary>
        /// <param name="levelEntity">
        /// Level entity that contains all data from the current environment.
        /// </param>
        /// <param name="owner">
        /// Owner of the temp list of all entities.
        /// </param>
        private static void CreateText3Ds(LevelEntity levelEntity, Entity owner)
        {
            foreach (var data in MText3DManager.Instance.Objects.Values)
            {
                var layerEntity = GetOrCreateLayerForEntity(levelEntity, owner, data as MGameObjectTemplate);

                var text3DEntity = new Text3DEntity(data as MText3D);
                text3DEntity.Owner = layerEntity.Container;
                text3DEntity.IsHiddenInScene = layerEntity.IsHiddenInScene;
                text3DEntity.IsLocked = layerEntity.IsLocked;
            }
        }

        /// <summary>
        /// This returns the node a game object should hang under. For an object of the local level,
        /// that is the deepest sub-layer of its layer path. For an object of another level, it is
        /// that level's own node.
        /// </summary>
        internal static Entity GetOrCreateLayerForEntity(LevelEntity levelEntity, Entity owner, MGameObjectTemplate gameObj)
        {
            var layerEntity = owner;
            // The local level layer is named after the level, so a name match means the object
            // belongs to this level.
            if (gameObj.LevelName == owner.Name)
            {
                // The list is a path of layer ids, outermost first, and EnsureLayers walks it in
                // that order.
                var layers = MLayerManager.Instance.GetLayersForTemplate(gameObj);
                layerEntity = EnsureLayers(owner, layers);
            }
            else
            {
                LevelLayerEntity result = null;
                try
                {
                    // SingleOrDefault throws if two level nodes share the name. The error is
                    // posted as a message, result stays null, and a further node is created below.
                    result = levelEntity.Container.Entities.Values.OfType<LevelLayerEntity>().Where(e => e.Name == gameObj.LevelName).SingleOrDefault();
                }
                catch (Exception ex)
                {
                    ToolFramework.Instance.MessageService.PostErrorMessage(ex.Message);
                }

                if (result != null)
                {
                    layerEntity = result;
                }
                else
                {
                    // A foreign level's node starts not visible. It is attached through Owner, so
                    // the next object from the same level finds it by name instead of creating
                    // another.
                    layerEntity = new GlobalLevelLayerEntity { Name = gameObj.LevelName, Owner = levelEntity.Container, IsVisible = false };
                }
            }

            return layerEntity;
        }

        /// <summary>
        /// This walks the layer ids from the outside in, reusing a child already keyed by that id
        /// or creating it. It returns the deepest node. An empty list returns the parent itself, so
        /// the object goes straight under the level layer.
        /// </summary>
        private static Entity EnsureLayers(Entity parent, List<Guid> layers)
        {
            var p = parent;
            foreach (var layer in layers)
            {
                Entity child = null;
                // Children are looked up by the layer id, so a sub-layer shared by several objects
                // is created only once per parent.
                p.Container.Entities.TryGetValue(layer, out child);
                if (child == null)
                {
                    var name = MLayerManager.Instance.GetLayerName(layer);
                    var hidden = MLayerManager.Instance.IsLayerHidden(layer);
                    var locked = MLayerManager.Instance.IsLayerLocked(layer);
                    var expanded = MLayerManager.Instance.IsLayerExpanded(layer);
                    var color = MLayerManager.Instance.GetLayerColor(layer);

                    // Id is set before Owner, so the layer is attached to its parent only once it
                    // carries the id that TryGetValue looks up.
                    var newLayer = new SubLayerEntity(name) { Owner = null };
                    newLayer.Id = layer;
                    newLayer.Owner = p.Container;
                    newLayer.IsHiddenInScene = hidden;
                    newLayer.IsLocked = locked;
                    newLayer.IsExpanded = expanded;

                    // The colour is packed with alpha in the highest byte, e.g. 0xFF336699 is
                    // A=FF, R=33, G=66, B=99.
                    newLayer.OverlayArgb = color;
                    // Only the first layer whose id equals the active layer is marked. Once
                    // activeSet is true, later layers keep their default IsActive.
                    if (!activeSet)
                    {
                        newLayer.IsActive = newLayer.Id == MLayerManager.Instance.GetActiveLayer();
                        activeSet = newLayer.IsActive;
                    }

                    child = newLayer;
                }

                p = child;
            }

            return p;
        }

        /// <summary>
        /// Empty layers are attached directly under the given owner, not nested by path. They get
        /// the same name, state, colour and active-layer handling as in EnsureLayers.
        /// </summary>
        private static void EnsureEmptyLayers(Entity owner)
        {
            foreach (var layer in MLayerManager.Instance.GetEmptyLayers())
            {
                var name = MLayerManager.Instance.GetLayerName(layer);
                var hidden = MLayerManager.Instance.IsLayerHidden(layer);
                var locked = MLayerManager.Instance.IsLayerLocked(layer);
                var expanded = MLayerManager.Instance.IsLayerExpanded(layer);
                var color = MLayerManager.Instance.GetLayerColor(layer);

                var newLayer = new SubLayerEntity(name) { Owner = null };
                newLayer.Id = layer;
                newLayer.Owner = owner.Container;
                newLayer.IsHiddenInScene = hidden;
                newLayer.IsLocked = locked;
                newLayer.IsExpanded = expanded;

                newLayer.OverlayArgb = color;
                if (!activeSet)
                {
                    newLayer.IsActive = newLayer.Id == MLayerManager.Instance.GetActiveLayer();
                    activeSet = newLayer.IsActive;
                }
            }
        }
    }
}
