namespace WorldOutlinerPlugin.WorldOutliner.Commands
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Linq;

    using DortaLor;

    using UiLibrary.Commands;

    using WorldOutlinerPlugin.AlnoTixDataModel;
    using WorldOutlinerPlugin.EoCPluginDataModel;

    #endregion

    /// <summary>
    /// Undoable move of entities under another layer. The layer manager learns the new layer path
    /// of every moved object, and the new parent of every moved sub-layer; undo puts each entity
    /// back under its former owner.
    /// </summary>
    public sealed class MoveEntitiesCommand : Command
    {
        private readonly List<Entity> entities;
        private readonly List<Entity> owners;
        private readonly Entity target;

        public MoveEntitiesCommand(List<Entity> entities, Entity target)
            : base(entities == null || entities.Count != 1 ? string.Format("Move {0} Entities", entities?.Count ?? 0) : string.Format("Move {0}", entities[0].Name), true)
        {
            if (entities == null || entities.Count == 0) throw new ArgumentNullException("entities");
            if (target == null) throw new ArgumentNullException("target");

            this.entities = entities.ToList();
            this.target = target;
            owners = entities.Select(e => e.OwnerEntity).ToList();
        }

        public override void Do()
        {
            base.Do();
            entities.ForEach(e => Move(e, target));
        }

        public override void Undo()
        {
            for (int i = entities.Count - 1; i >= 0; i--)
            {
                Move(entities[i], owners[i]);
            }
            base.Undo();
        }

        public override void Redo()
        {
            base.Redo();
            entities.ForEach(e => Move(e, target));
        }

        private static void Move(Entity entity, Entity owner)
        {
            entity.Owner = owner?.Container;
            if (owner == null)
            {
                return;
            }

            if (entity is SubLayerEntity)
            {
                MLayerManager.Instance.EnsureLayerExists(owner.Id, entity.Id, entity.Name);
            }

            foreach (GameEntity gameEntity in entity.ThisAndDescendants.OfType<GameEntity>())
            {
                MLayerManager.Instance.SetLayersForTemplate(gameEntity.ReferencedEntity as MGameObjectTemplate, GetLayerChain(gameEntity.OwnerEntity));
            }
        }

        /// <summary>
        /// The sub-layers from the level's layer down to the given one, outermost first (the level
        /// and its level layer are not part of it), as AddNewGameEntityCommand records them.
        /// </summary>
        private static List<Guid> GetLayerChain(Entity layer)
        {
            var layerChain = new List<Guid>();
            for (var parent = layer; parent?.OwnerEntity?.OwnerEntity != null; parent = parent.OwnerEntity)
            {
                layerChain.Add(parent.Id);
            }
            layerChain.Reverse();
            return layerChain;
        }
    }
}
