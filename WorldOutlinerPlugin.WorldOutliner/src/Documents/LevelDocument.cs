namespace WorldOutlinerPlugin.WorldOutliner.Documents
{
    #region Using Directives

    using System.Collections.Generic;
    using System.Linq;

    using UiLibrary.Commands;
    using UiLibrary.Documents;
    using UiLibrary.Views;

    using WorldOutlinerPlugin.AlnoTixDataModel;
    using WorldOutlinerPlugin.EoCPluginDataModel;
    using WorldOutlinerPlugin.WorldOutliner.Commands;

    #endregion

    /// <summary>
    /// The outline of the loaded level. It is not a file of its own: the layers are saved by the
    /// layer manager, so every change goes through the document's command stack for undo only.
    /// </summary>
    public sealed class LevelDocument : Document
    {
        public sealed class LevelDocumentFactory : Factory
        {
            public override string Extension => "lslvl";

            public override string FileDescription => "Level outline";

            public override string DefaultName => "Level";

            public override string Name => "World Outliner";

            public override Document CreateDocument(DocumentManager manager)
            {
                return new LevelDocument(manager);
            }
        }

        public LevelDocument(DocumentManager manager)
            : base(manager)
        {
        }

        public LevelEntity Level { get; set; }

        /// <summary>
        /// The layer of the level's own objects, directly under the level.
        /// </summary>
        public LocalLevelLayerEntity LocalLevelLayerEntity => Level?.Container.Entities.Values.OfType<LocalLevelLayerEntity>().SingleOrDefault();

        public override string Name => Level?.Name ?? base.Name;

        public override bool SaveToFile => false;

        public override bool Load(string filePath)
        {
            return false;
        }

        public override bool Save()
        {
            Commands.MarkAsClean();
            return true;
        }

        public override DocumentView CreateView()
        {
            return new LevelDocumentView(this);
        }

        /// <summary>
        /// Adds an empty sub-layer, named "New Layer N" with the first free N, under the owner.
        /// </summary>
        public SubLayerEntity AddNewLayer(LayerEntity owner)
        {
            var layer = CreateNewLayer();
            Commands.Do(new AddNewLayerCommand(owner, layer));
            return layer;
        }

        /// <summary>
        /// Moves the entities that the target can hold under it, as one undoable step.
        /// </summary>
        public void MoveEntities(List<Entity> entities, Entity target)
        {
            var movable = entities.Where(e => e != target && target.CanContain(e)).ToList();
            if (movable.Count > 0)
            {
                Commands.Do(new MoveEntitiesCommand(movable, target));
            }
        }

        public void MoveSelectionToActiveLayer()
        {
            var activeLayer = Level?.Descendants.OfType<LayerEntity>().FirstOrDefault(e => e.IsActive);
            if (activeLayer != null)
            {
                MoveEntities(GetSelectedLevelEntities(), activeLayer);
            }
        }

        /// <summary>
        /// Adds a sub-layer under the level's layer and moves the selection into it, as one step.
        /// </summary>
        public void MoveSelectionToNewLayer()
        {
            var owner = LocalLevelLayerEntity;
            var selected = GetSelectedLevelEntities();
            if (owner != null && selected.Count > 0)
            {
                var layer = CreateNewLayer();
                Commands.Do(new Command("Move To New Layer", true, new AddNewLayerCommand(owner, layer), new MoveEntitiesCommand(selected, layer)));
            }
        }

        public void DeleteEntitiesAsync(List<Entity> entities)
        {
            Commands.DoAsync(new DeleteEntitiesCommand(entities.ToArray()));
        }

        public void DeleteEntityAsync(Entity entity)
        {
            DeleteEntitiesAsync(new List<Entity> { entity });
        }

        private List<Entity> GetSelectedLevelEntities()
        {
            return Level?.Descendants.OfType<GameEntity>().Where(e => e.IsSelected && e.LevelName == Level.Name).Cast<Entity>().ToList() ?? new List<Entity>();
        }

        private SubLayerEntity CreateNewLayer()
        {
            var names = new HashSet<string>(Level?.Descendants.OfType<LayerEntity>().Select(e => e.Name) ?? Enumerable.Empty<string>());
            int index = 1;
            while (names.Contains(SubLayerEntity.DefaultFolderName + index))
            {
                index++;
            }
            return new SubLayerEntity(SubLayerEntity.DefaultFolderName + index);
        }
    }
}
