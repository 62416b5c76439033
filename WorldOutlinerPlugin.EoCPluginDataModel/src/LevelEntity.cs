/*
 * Root of one level's entity tree: it directly holds level layers, and through them sublayers and
 * game entities. It also owns the filters that decide which nodes are shown: per-type,
 * local/global, decal-kind and text. Each filter setter stores its value and calls ApplyFilters
 * only on a real change; ApplyFilters walks the tree with an explicit stack and rewrites IsVisible
 * on every node it reaches. IsEntityFiltered answers a similar question for a single game entity
 * without touching the tree. FindEntity, ClearGameEntities and ApplyFilters descend only through
 * LayerEntity nodes, while hide, lock and overlay changes are pushed down to SubLayerEntity
 * descendants.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WorldOutlinerPlugin.AlnoTixDataModel;
using AlnoTix;
using DortaLor;
using EoCPlugin;
using WorldOutlinerPlugin.LSFrameworkPluginDataModel;
using Entity = WorldOutlinerPlugin.AlnoTixDataModel.Entity;

namespace WorldOutlinerPlugin.EoCPluginDataModel
{
    public sealed class LevelEntity : Entity
    {
        /// <summary>
        /// Raw search text; ApplyFilters and IsEntityFiltered lowercase it and split it into words,
        /// and an empty string disables text filtering.
        /// </summary>
        private string textFilter = String.Empty;
        /// <summary>
        /// Per-type visibility switches keyed by exact runtime type; the constructor registers
        /// every key, and each type-filter property indexes it directly, so a key that was never
        /// registered would throw.
        /// </summary>
        private Dictionary<Type, bool> typesFilter = new Dictionary<Type, bool>();
        private bool globalEntitiesFilter = true;
        private bool localEntitiesFilter = true;
        private bool paintedDecalsFilter = true;
        /// <summary>
        /// Unlike the switches above, these three start off, so after the first ApplyFilters,
        /// global entities from other levels and standard and volumetric decals are hidden until
        /// enabled.
        /// </summary>
        private bool globalOtherEntitiesFilter = false;
        private bool standardDecalsFilter = false;
        private bool volumetricDecalsFilter = false;

        public bool IsLayerStructureVisible { get; set; } = true;

        private bool m_IsLayerOverlayVisible = false;

        /// <summary>
        /// Every level gets a fresh random Id, and all types listed here start visible.
        /// </summary>
        public LevelEntity()
        {
            Id = Guid.NewGuid();

            typesFilter.Add(typeof(CharacterEntity), true);
            typesFilter.Add(typeof(ItemEntity), true);
            typesFilter.Add(typeof(SceneryEntity), true);
            typesFilter.Add(typeof(TriggerEntity), true);
            typesFilter.Add(typeof(LevelTemplateEntity), true);
            typesFilter.Add(typeof(WallConstructionEntity), true);
            typesFilter.Add(typeof(DecalEntity), true);
            typesFilter.Add(typeof(DummyEntity), true);
            typesFilter.Add(typeof(LightProbeEntity), true);
            typesFilter.Add(typeof(PointLightEntity), true);
            typesFilter.Add(typeof(ReferenceEntity), true);
            typesFilter.Add(typeof(SplineEntity), true);
            typesFilter.Add(typeof(Text3DEntity), true);
        }   
        /// <summary>
        /// A level counts as its own level, so LevelName is simply its Name.
        /// </summary>
        public override string LevelName
        {
            get
            {
                return Name;
            }
        }

        /// <summary>
        /// Only level layers may sit directly under the level; game entities and sublayers must go
        /// inside a layer.
        /// </summary>
        public override bool CanContain(Entity other)
        {
            return other is LevelLayerEntity;
        }

        /// <summary>
        /// Depth-first search by Id using a stack instead of recursion; it looks up each
        /// container's dictionary directly and descends only into LayerEntity children, so entities
        /// held inside a non-layer child are never searched. Returns null when nothing matches.
        /// </summary>
        public Entity FindEntity(Guid id)
        {
            // The containers hold only children, so the level's own Id has to be checked
            // separately.
            if(Id == id)
            {
                return this;
            }

            Stack<Entity> pendingEntities = new Stack<Entity>();
            pendingEntities.Push(this);

            while(pendingEntities.Count > 0)
            {
                Entity entity = pendingEntities.Pop();
                Entity result;
                if(entity.Container.Entities.TryGetValue(id, out result))
                {
                    return result;
                }

                //no result in the current entity, but entities might exist below.
                foreach(KeyValuePair<Guid, Entity> pair in entity.Container.Entities)
                {
                    if (pair.Value is LayerEntity)
                    {
                        pendingEntities.Push(pair.Value);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Hiding the level also locks it, and both states are then pushed to each SubLayerEntity
        /// descendant.
        /// </summary>
        public override bool IsHiddenInScene
        {
            get
            {
                return base.IsHiddenInScene;
            }
            set
            {
                if (IsHiddenInScene != value)
                {
                    // The base value is stored before IsLocked is set, so when unlocking turns
                    // IsHiddenInScene back to false, the inequality guard stops the two setters
                    // from recursing into each other.
                    base.IsHiddenInScene = value;
                    IsLocked = value;

                    foreach (SubLayerEntity entity in Descendants.OfType<SubLayerEntity>())
                    {
                        entity.IsHiddenInScene = value;
                    }
                }
            }
        }

        /// <summary>
        /// Locking does not hide; unlocking also unhides. For example, if a hidden and locked level
        /// is set to unlocked, base IsLocked becomes false, IsHiddenInScene is set to false, its
        /// nested IsLocked call finds nothing to change, and then every sublayer is unlocked.
        /// </summary>
        public override bool IsLocked
        {
            get
            {
                return base.IsLocked;
            }
            set
            {
                if (IsLocked != value)
                {
                    base.IsLocked = value;

                    if (!value)
                    {
                        IsHiddenInScene = false; //layers should always be visible if unlocked.
                    }

                    foreach (SubLayerEntity entity in Descendants.OfType<SubLayerEntity>())
                    {
                        entity.IsLocked = value;
                    }
                }   
            }
        }
        
        public string TextFilter
        {
            get { return textFilter; }
            set { if (textFilter != value) { textFilter = value; ApplyFilters(); } }
        }

        /// <summary>
        /// Each type-filter property below reads or writes one typesFilter entry, and, like the
        /// other filter setters, calls ApplyFilters only when the value actually changes, so
        /// assigning the same value does not walk the tree again.
        /// </summary>
        public bool CharactersFilter
        {
            get { return typesFilter[typeof(CharacterEntity)]; }
            set { if (typesFilter[typeof(CharacterEntity)] != value) { typesFilter[typeof(CharacterEntity)] = value; ApplyFilters(); } }
        }

        public bool ItemsFilter
        {
            get { return typesFilter[typeof(ItemEntity)]; }
            set { if (typesFilter[typeof(ItemEntity)] != value) { typesFilter[typeof(ItemEntity)] = value; ApplyFilters(); } }
        }

        public bool SceneriesFilter
        {
            get { return typesFilter[typeof(SceneryEntity)]; }
            set { if (typesFilter[typeof(SceneryEntity)] != value) { typesFilter[typeof(SceneryEntity)] = value; ApplyFilters(); } }
        }

        public bool TriggersFilter
        {
            get { return typesFilter[typeof(TriggerEntity)]; }
            set { if (typesFilter[typeof(TriggerEntity)] != value) { typesFilter[typeof(TriggerEntity)] = value; ApplyFilters(); } }
        }

        public bool LevelTemplatesFilter
        {
            get { return typesFilter[typeof(LevelTemplateEntity)]; }
            set { if (typesFilter[typeof(LevelTemplateEntity)] != value) { typesFilter[typeof(LevelTemplateEntity)] = value; ApplyFilters(); } }
        }

        public bool WallConstructionsFilter
        {
            get { return typesFilter[typeof(WallConstructionEntity)]; }
            set { if (typesFilter[typeof(WallConstructionEntity)] != value) { typesFilter[typeof(WallConstructionEntity)] = value; ApplyFilters(); } }
        }

        public bool DecalsFilter
        {
            get { return typesFilter[typeof(DecalEntity)]; }
            set { if (typesFilter[typeof(DecalEntity)] != value) { typesFilter[typeof(DecalEntity)] = value; ApplyFilters(); } }
        }

        public bool DummiesFilter
        {
            get { return typesFilter[typeof(DummyEntity)]; }
            set { if (typesFilter[typeof(DummyEntity)] != value) { typesFilter[typeof(DummyEntity)] = value; ApplyFilters(); } }
        }

        public bool LightProbesFilter
        {
            get { return typesFilter[typeof(LightProbeEntity)]; }
            set { if (typesFilter[typeof(LightProbeEntity)] != value) { typesFilter[typeof(LightProbeEntity)] = value; ApplyFilters(); } }
        }

        public bool PointLightsFilter
        {
            get { return typesFilter[typeof(PointLightEntity)]; }
            set { if (typesFilter[typeof(PointLightEntity)] != value) { typesFilter[typeof(PointLightEntity)] = value; ApplyFilters(); } }
        }

        public bool ReferencesFilter
        {
            get { return typesFilter[typeof(ReferenceEntity)]; }
            set { if (typesFilter[typeof(ReferenceEntity)] != value) { typesFilter[typeof(ReferenceEntity)] = value; ApplyFilters(); } }
        }

        public bool SplinesFilter
        {
            get { return typesFilter[typeof(SplineEntity)]; }
            set { if (typesFilter[typeof(SplineEntity)] != value) { typesFilter[typeof(SplineEntity)] = value; ApplyFilters(); } }
        }

        public bool Text3DsFilter
        {
            get { return typesFilter[typeof(Text3DEntity)]; }
            set { if (typesFilter[typeof(Text3DEntity)] != value) { typesFilter[typeof(Text3DEntity)] = value; ApplyFilters(); } }
        }


        /// <summary>
        /// Applies to global entities whose LevelName equals this level's Name.
        /// </summary>
        public bool GlobalEntitiesFilter
        {
            get { return globalEntitiesFilter; }
            set { if (globalEntitiesFilter != value) { globalEntitiesFilter = value; ApplyFilters(); } }
        }
        /// <summary>
        /// Applies to global entities belonging to any other level, and to global layers during
        /// ApplyFilters.
        /// </summary>
        public bool GlobalOtherEntitiesFilter
        {
            get { return globalOtherEntitiesFilter; }
            set { if (globalOtherEntitiesFilter != value) { globalOtherEntitiesFilter = value; ApplyFilters(); } }
        }

        public bool LocalEntitiesFilter
        {
            get { return localEntitiesFilter; }
            set { if (localEntitiesFilter != value) { localEntitiesFilter = value; ApplyFilters(); } }
        }

        public bool PaintedDecalsFilter
        {
            get { return paintedDecalsFilter; }
            set { if (paintedDecalsFilter != value) { paintedDecalsFilter = value; ApplyFilters(); } }
        }
        public bool StandardDecalsFilter
        {
            get { return standardDecalsFilter; }
            set { if (standardDecalsFilter != value) { standardDecalsFilter = value; ApplyFilters(); } }
        }
        public bool VolumetricDecalsFilter
        {
            get { return volumetricDecalsFilter; }
            set { if (volumetricDecalsFilter != value) { volumetricDecalsFilter = value; ApplyFilters(); } }
        }

        /// <summary>
        /// The getter returns a copy, so changes callers make to it do not affect the filters until
        /// the copy is assigned back.
        /// </summary>
        public Dictionary<Type, bool> EntityFilters
        {
            get
            {
                return new Dictionary<Type, bool>(typesFilter);
            }
            set
            {
                // Keys missing from the assigned dictionary keep their current values; only keys
                // that are already registered are overwritten.
                if (value != typesFilter)
                {
                    foreach (KeyValuePair<Type, bool> pair in value)
                    {
                        if (typesFilter.ContainsKey(pair.Key))
                        {
                            typesFilter[pair.Key] = pair.Value;
                        }
                        else
                        {
                            // Unknown types are reported and ignored rather than added, which
                            // keeps the set of registered keys fixed.
                            ToolFramework.Instance.MessageService.PostWarningMessage("Trying to add to the filter a non-entity type " + pair.Key.FullName);
                        }
                    }

                    // The tree is refiltered once after the whole batch, not once per key.
                    ApplyFilters();
                }
            }
        }

        public bool TrackSelectedEntities
        {
            get;
            set;
        }

        /// <summary>
        /// Stores the flag and copies it to every SubLayerEntity descendant, but only when the
        /// value changes.
        /// </summary>
        public bool IsLayerOverlayVisible
        {
            get { return m_IsLayerOverlayVisible; }
            set
            {
                if (m_IsLayerOverlayVisible != value)
                {
                    m_IsLayerOverlayVisible = value;

                    foreach (Entity entity in Descendants) {
                        if (entity is SubLayerEntity) {
                            (entity as SubLayerEntity).IsOverlayVisible = m_IsLayerOverlayVisible;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when the entity should be hidden. It checks the rules in order: type, then
        /// local, then global from this level or another level, then text. The entity's exact
        /// runtime type must be registered in typesFilter, or the lookup throws
        /// KeyNotFoundException. A null entity throws ArgumentNullException.
        /// </summary>
        public bool IsEntityFiltered(GameEntity entity)
        {
            if (entity == null)
            {
                throw new ArgumentNullException("entity");
            }

            if (!typesFilter[entity.GetType()])
            {
                return true;
            }

            if (!LocalEntitiesFilter && !entity.IsGlobal)
            {
                return true;
            }

            // A global entity is sorted by its LevelName: it uses GlobalEntitiesFilter when that
            // matches this level's Name, and GlobalOtherEntitiesFilter otherwise.
            if (entity.IsGlobal)
            {
                if (!GlobalEntitiesFilter && entity.LevelName == Name)
                {
                    return true;
                }
                if (!GlobalOtherEntitiesFilter && entity.LevelName != Name)
                {
                    return true;
                }
            }


            // Every word of the filter must appear in the lowercased Name. For example, TextFilter
            // "Red  Door" gives ["red","door"]: "Door_Red_01" passes, while "Door_01" is filtered.
            var filter = TextFilter.ToLower().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (filter.Length > 0)
            {
                string name = entity.Name.ToLower();
                if (!filter.All(w => name.Contains(w)))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Strips every GameEntity from the level and its layers while keeping the layer structure,
        /// walking layers with a stack as FindEntity does.
        /// </summary>
        public void ClearGameEntities()
        {
            Stack<Entity> pendingEntities = new Stack<Entity>();

            pendingEntities.Push(this);
            while (pendingEntities.Count > 0)
            {
                Entity entity = pendingEntities.Pop();

                GameEntity gameObject = null;
                // Each removal is followed by a fresh query instead of a foreach over the
                // dictionary, because removing entries while enumerating a Dictionary throws
                // InvalidOperationException.
                do
                {
                    gameObject = entity.Container.Entities.Values.OfType<GameEntity>().FirstOrDefault();
                    if (gameObject != null)
                    {
                        entity.Container.Entities.Remove(gameObject.Id);
                    }
                } while (gameObject != null);

                // This runs after the removals, so the remaining children are layers and other
                // non-game entities, and only the layers are queued.
                foreach (KeyValuePair<Guid, Entity> pair in entity.Container.Entities)
                {
                    if (pair.Value is LayerEntity)
                    {
                        pendingEntities.Push(pair.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Chooses the layer a game entity belongs in, or returns null when the entity or its
        /// ReferencedEntity is null. SingleOrDefault in each query throws if more than one layer
        /// matches.
        /// </summary>
        public LayerEntity GetLayerForGameEntity(GameEntity entity)
        {
            if (entity != null && entity.ReferencedEntity != null)
            {
                AlnoTix.Entity referencedEntity = entity.ReferencedEntity;
                LayerEntity layerEntity = null;
                
                if (entity.ReferencedEntity.Global)
                {
                    // A global entity goes to the layer whose Name equals the referenced object's
                    // LevelName, which ties level layers to LevelName through
                    // LevelLayerEntity.LevelName returning Name.
                    layerEntity = Descendants.OfType<LayerEntity>().Where(item => item.Name == referencedEntity.LevelName).SingleOrDefault();
                }
                else
                {
                    // A local entity defaults to the single active layer.
                    layerEntity = Descendants.OfType<LayerEntity>().Where(item => item.IsActive == true).SingleOrDefault();

                    if (referencedEntity is MGameObjectTemplate)
                    {
                        List<Guid> layers = MLayerManager.Instance.GetLayersForTemplate(referencedEntity as MGameObjectTemplate);

                        if (layers != null && layers.Count > 0)
                        {
                            // When MLayerManager lists layers for the template, the last one
                            // listed wins.
                            Guid lastLayerId = layers.LastOrDefault();

                            // That Id is searched only within the LocalLevelLayerEntity's subtree;
                            // if there is no such layer, the ?. operator makes the whole chain
                            // null.
                            LayerEntity tmpLayerEntity = Descendants.OfType<LocalLevelLayerEntity>().SingleOrDefault()?.ThisAndDescendants.
                                                            OfType<LayerEntity>().
                                                            Where(x => x != null).
                                                            Where(x => x.Id == lastLayerId).
                                                            SingleOrDefault();
                            // If the listed layer is not found, the active layer chosen above is
                            // kept.
                            if (tmpLayerEntity != null)
                            {
                                layerEntity = tmpLayerEntity;
                            }
                        }
                    }
                }
                
                return layerEntity;
            }
            return null;
        }

        /// <summary>
        /// Recomputes IsVisible for every node reached from the level through layers. Each node is
        /// reset to visible and then tested in order against the layer rules, type, local/global,
        /// decal kind and finally text.
        /// </summary>
        public void ApplyFilters()
        {
            // The text is split once per pass: it is lowercased and split on spaces with empty
            // parts dropped, so "  Red Door " gives ["red","door"], and a filter made only of
            // spaces gives none.
            var filter = TextFilter.ToLower().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            Stack<Entity> pendingEntities = new Stack<Entity>();

            pendingEntities.Push(this);
            while (pendingEntities.Count > 0)
            {
                Entity entity = pendingEntities.Pop();
                foreach (KeyValuePair<Guid, Entity> pair in entity.Container.Entities)
                {
                    // Resetting to visible first lets nodes hidden by an earlier pass reappear
                    // unless a rule below hides them again.
                    pair.Value.IsVisible = true;

                    if (pair.Value is LayerEntity)
                    {
                        // A layer is queued before its own visibility is decided, so its children
                        // are still filtered even when the layer itself ends up hidden.
                        pendingEntities.Push(pair.Value);

                        // A global layer is hidden whenever GlobalOtherEntitiesFilter is off, and
                        // skips the text filter either way.
                        if (pair.Value.IsGlobal && !GlobalOtherEntitiesFilter)
                        {
                            pair.Value.IsVisible = false;
                            continue;
                        }
                        // The active layer, which GetLayerForGameEntity picks for local entities,
                        // stays visible and is exempt from the text filter.
                        if ((pair.Value as LayerEntity).IsActive)
                        {
                            pair.Value.IsVisible = true;
                            continue;
                        }
                    }

                    // Layers that are neither global nor active, and any child that is not a
                    // GameEntity, skip to the text filter.
                    GameEntity gameEntity = pair.Value as GameEntity;
                    if (gameEntity != null)
                    {
                        // The same exact-type lookup as in IsEntityFiltered, so every GameEntity
                        // subtype in the tree must be registered in the constructor.
                        if (!typesFilter[gameEntity.GetType()])
                        {
                            gameEntity.IsVisible = false;
                            continue;
                        }

                        // Local entities depend only on LocalEntitiesFilter. Global ones use
                        // GlobalEntitiesFilter when their LevelName matches this level's Name, and
                        // GlobalOtherEntitiesFilter otherwise.
                        if (!gameEntity.IsGlobal)
                        {
                            if (!LocalEntitiesFilter)
                            {
                                gameEntity.IsVisible = false;
                                continue;
                            }
                        }
                        else
                        {
                            if (gameEntity.LevelName == Name)
                            {
                                if (!GlobalEntitiesFilter)
                                {
                                    gameEntity.IsVisible = false;
                                    continue;
                                }
                            }
                            else
                            {
                                if (!GlobalOtherEntitiesFilter)
                                {
                                    gameEntity.IsVisible = false;
                                    continue;
                                }
                            }
                        }

                        // Decal-kind switches apply only when the referenced object is an MDecal;
                        // with the default field values, standard and volumetric decals are hidden
                        // and painted ones shown.
                        if (gameEntity is DecalEntity)
                        {
                            MDecal decalEntity = gameEntity.ReferencedEntity as MDecal;
                            if (decalEntity != null)
                            {
                                if (!PaintedDecalsFilter && decalEntity.DecalType == EDecalType.EDecalType_DecalPainted)
                                {
                                    gameEntity.IsVisible = false;
                                    continue;
                                }
                                else if(!StandardDecalsFilter && decalEntity.DecalType == EDecalType.EDecalType_DecalStandard)
                                {
                                    gameEntity.IsVisible = false;
                                    continue;
                                }
                                else if(!VolumetricDecalsFilter && decalEntity.DecalType == EDecalType.EDecalType_DecalVolumetric)
                                {
                                    gameEntity.IsVisible = false;
                                    continue;
                                }
                            }
                        }
                    }


                    // The text check comes last and assigns IsVisible outright, using FullName
                    // here rather than the Name that IsEntityFiltered uses. For example, the words
                    // ["red","door"] keep a FullName of "Red_Door_01" and hide "Door_01".
                    if (filter.Length > 0)
                    {
                        string name = pair.Value.FullName.ToLower();
                        pair.Value.IsVisible = filter.All(w => name.Contains(w));
                    }
                }
            }
        }
    }
}
