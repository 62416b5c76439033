/*
 * Deletes a set of outliner entities, together with the framework objects behind them, as one
 * undoable step, and brings them back on undo. The constructor snapshots each entity's parent and,
 * for spline entities, their spline points. Do and Redo detach the entities from their containers
 * and call DeleteGameEntities; Undo reattaches them and calls AddGameEntities. Framework changes
 * are grouped into a DeleteCommand or CreateCommand through the CommandService, and layers are
 * handled through MLayerManager. owners is matched to entitiesToDelete by index, and splinePoints
 * is keyed by the same GameEntity objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BelraLor;

using DortaLor;

using AlnoTix;

using UiLibrary.Commands;

using WorldOutlinerPlugin.EoCPluginDataModel;
using WorldOutlinerPlugin.AlnoTixDataModel;

using Entity = WorldOutlinerPlugin.AlnoTixDataModel.Entity;

namespace WorldOutlinerPlugin.WorldOutliner.Commands
{
    public sealed class DeleteEntitiesCommand : UiLibrary.Commands.Command
    {
        #region Fields

        /// <summary>
        /// Parent entity of each entity to delete, at the same index as in entitiesToDelete; Undo
        /// reattaches each entity to its parent's Container.
        /// </summary>
        private readonly List<Entity> owners;
        private readonly List<Entity> entitiesToDelete;
        /// <summary>
        /// Spline points captured at construction for game entities that reference an MSpline with
        /// a gizmo and at least one point. DeleteGameEntities removes them from the spline in
        /// reverse order, and AddGameEntities re-adds them in stored order.
        /// </summary>
        private readonly Dictionary<GameEntity, List<MSplinePointData>> splinePoints = new Dictionary<GameEntity, List<MSplinePointData>>();

        #endregion

        #region Constructor

        /// <summary>
        /// The undo label depends on the count: one entity named Rock gives "Delete Rock", and
        /// three entities give "Delete 3 Entities".
        /// </summary>
        public DeleteEntitiesCommand(Entity[] entitiesToDelete)
            : base(entitiesToDelete == null ? "Delete Selected Entities" : (entitiesToDelete.Length == 1 ? string.Format("Delete {0}", entitiesToDelete[0].Name) : string.Format("Delete {0} Entities", entitiesToDelete.Length)), true)
        {
            // A null or empty array is rejected, so every later loop sees at least one entity.
            if (entitiesToDelete == null || entitiesToDelete.Length == 0)
            {
                throw new ArgumentNullException("entitiesToDelete");
            }

            // Owner is the container holding the entity, and that container's Owner is the parent
            // entity; an entity without a container yields null here.
            owners = entitiesToDelete.Select(e => e.Owner?.Owner).ToList();

            if (owners == null || owners.Count != entitiesToDelete.Length)
            {
                throw new NullReferenceException("owners");
            }

            this.entitiesToDelete = entitiesToDelete.ToList();

            foreach (var e in entitiesToDelete)
            {
                // Points are read here, while the spline still lists them. Entities with no gizmo
                // or no points get no entry.
                if (e is GameEntity ge)
                {
                    MSpline spline = ge.ReferencedEntity as MSpline;
                    MSplineGizmo splineGizmo = spline?.GetGizmo();

                    List<MSplinePointData> sps = null;

                    if (splineGizmo != null)
                    {
                        sps = splineGizmo.GetPointSplines().Select(sp => new MSplinePointData(spline, sp)).ToList();
                    }

                    if (sps != null && sps.Count > 0)
                    {
                        splinePoints.Add(ge, sps);
                    }
                }
            }
        }

        #endregion

        #region Command implementation

        /// <summary>
        /// Detaching from the container takes each entity out of the outliner tree before its
        /// framework object is deleted.
        /// </summary>
        public override void Do()
        {
            base.Do();

            entitiesToDelete.ForEach(e => e.Owner = null);

            DeleteGameEntities();
        }

        /// <summary>
        /// Reverses Do: entities are reattached first, then framework objects are recreated.
        /// base.Undo runs last, whereas Do and Redo call the base first.
        /// </summary>
        public override void Undo()
        {
            for (int i = 0; i < entitiesToDelete.Count; i++)
            {
                entitiesToDelete[i].Owner = owners[i].Container;
            }

            AddGameEntities();

            base.Undo();
        }

        public override void Redo()
        {
            base.Redo();

            entitiesToDelete.ForEach(e => e.Owner = null);

            DeleteGameEntities();
        }

        #endregion

        /// <summary>
        /// Layers are recreated first, before any recreated template is assigned to layer ids
        /// below. Game entities are then recreated inside a single CreateCommand.
        /// </summary>
        private void AddGameEntities()
        {
            if (entitiesToDelete.Count > 0)
            {
                for (int i = 0; i < entitiesToDelete.Count; i++)
                {
                    if (entitiesToDelete[i] is LayerEntity)
                    {
                        // A layer whose parent is a LocalLevelLayerEntity goes under the root
                        // layer id; otherwise it goes under its parent's Id.
                        MLayerManager.Instance.EnsureLayerExists((owners[i] is LocalLevelLayerEntity) ? MLayerManager.Instance.GetRootLayerId() : owners[i].Id, entitiesToDelete[i].Id, entitiesToDelete[i].Name);
                    }
                }

                var gameEntities = entitiesToDelete.OfType<GameEntity>().ToList();
                if (gameEntities.Count > 0)
                {
                    CommandService service = ToolFramework.Instance.ServiceManagerInstance.GetService<CommandService>();

                    if (service != null)
                    {
                        CreateCommand createCommand = new CreateCommand();
                        service.StartCommand(createCommand);

                        var layers = new List<LayerEntity>();

                        for (int i = 0; i < entitiesToDelete.Count; i++)
                        {
                            // Only game entities whose ReferencedEntity is null are recreated; an
                            // entity still backed by a framework object is skipped.
                            if (entitiesToDelete[i] is GameEntity ge && ge.ReferencedEntity == null)
                            {
                                if (!layers.Contains(ge.OwnerEntity))
                                {
                                    layers.Add(ge.OwnerEntity as LayerEntity);
                                }

                                // Collects each ancestor that has a grandparent, from the inside
                                // out, and then reverses the list so the outermost comes first.
                                // For example, with chain Top > X > Y > Z and the entity under Z,
                                // this yields [Y, Z]; X and Top are left out.
                                var newLayerIds = new List<Guid>();
                                var tmp = ge.OwnerEntity;

                                while (tmp != null)
                                {
                                    if (tmp.OwnerEntity?.OwnerEntity != null)
                                    {
                                        newLayerIds.Add(tmp.Id);
                                        tmp = tmp.OwnerEntity;
                                    }
                                    else
                                    {
                                        tmp = null;
                                    }
                                }

                                newLayerIds.Reverse();

                                EntityNewOperation newGameEntity = new EntityNewOperation();
                                service.AddOperationToCurrentCommand(newGameEntity);

                                // The framework entity is created, its layers set and its spline
                                // points re-added between BlockCommands and UnBlockCommands. Only
                                // the EntityNewOperation above is added to the command here.
                                service.BlockCommands();
                                AlnoTix.Entity entity = ge.CreateFrameworkEntity();

                                MLayerManager.Instance.SetLayersForTemplate(entity as MGameObjectTemplate, newLayerIds);

                                if (splinePoints.TryGetValue(ge, out var sps))
                                {
                                    sps.ForEach(sp => sp.AddToSpline());
                                }

                                service.UnBlockCommands();

                                newGameEntity.SetEntity(entity);
                            }
                        }

                        service.StopCommand();

                        // Layers that were hidden in the scene are hidden again after recreation.
                        // IgnoreModifications is set for each call and reset to false only if it
                        // was false beforehand.
                        var restoreIgnores = MLayerManager.Instance.IgnoreModifications;
                        foreach (var l in layers)
                        {
                            if (l.IsHiddenInScene)
                            {
                                MLayerManager.Instance.IgnoreModifications = true;
                                MLayerManager.Instance.SetLayerHidden((l is LocalLevelLayerEntity) ? MLayerManager.Instance.GetRootLayerId() : l.Id, true);
                                if (!restoreIgnores)
                                {
                                    MLayerManager.Instance.IgnoreModifications = false;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Deletes framework objects for game entities inside one DeleteCommand, then removes
        /// layers. Layers are removed outside that command.
        /// </summary>
        private void DeleteGameEntities()
        {
            if (entitiesToDelete.Count > 0)
            {
                var gameEntities = entitiesToDelete.OfType<GameEntity>().ToList();
                if (gameEntities.Count > 0)
                {
                    CommandService service = ToolFramework.Instance.ServiceManagerInstance.GetService<CommandService>();

                    if (service != null)
                    {
                        List<AlnoTix.Entity> realEntities = gameEntities.Select(e => e.ReferencedEntity).Where(e => e != null && e.CanBeDeleted()).ToList();
                        if (realEntities.Count > 0)
                        {
                            // Deletable entities with a known version control status are checked
                            // out synchronously before anything is deleted.
                            HashSet<AlnoTix.Entity> checkIn = new HashSet<AlnoTix.Entity>(realEntities.Where(e => e.VersionControlStatus != FileStatus.Unknown));

                            if (checkIn.Count > 0)
                            {
                                ToolFramework.Instance.ServiceManagerInstance.GetService<PluginService>().GetPlugin<IVersionControlPlugin>().CheckOutEntitiesSync(checkIn);
                            }
                        }

                        DeleteCommand removeCommand = new DeleteCommand();
                        service.StartCommand(removeCommand);

                        // Entities are processed in reverse list order.
                        for (int i = gameEntities.Count - 1; i >= 0; i--)
                        {
                            GameEntity le = gameEntities[i];
                            // Saves the framework entity's data into the game entity before that
                            // entity is deleted.
                            le.SaveFromFrameworkEntity();

                            AlnoTix.Entity entity = le.ReferencedEntity;
                            if (entity != null)
                            {
                                if (splinePoints.TryGetValue(le, out var sps))
                                {
                                    var reversedPoints = sps.ToList();
                                    reversedPoints.Reverse();

                                    reversedPoints.ForEach(sp => sp.RemoveFromSpline());
                                }

                                // Spline points and the layer template entry are removed before
                                // the framework entity itself is deleted.
                                MLayerManager.Instance.RemoveTemplate(entity as MGameObjectTemplate);

                                EntityDeleteOperation removeGameEntity = new EntityDeleteOperation(entity);
                                service.AddOperationToCurrentCommand(removeGameEntity);

                                int removeCount = removeCommand.OperationCount;

                                // If Delete fails, the operation just added is dropped again.
                                if (!entity.Controller.Delete(entity.GUID))
                                {
                                    service.DeleteLastAddedOperation();
                                }

                                // If the count changed during Delete, operations were added
                                // meanwhile. The delete operation is then removed and appended
                                // again so it sits after them.
                                if (removeCount != removeCommand.OperationCount)
                                {
                                    removeCommand.RemoveOperation(removeGameEntity.Identifier);
                                    removeCommand.AddOperation(removeGameEntity);
                                }
                            }
                        }

                        service.StopCommand();
                    }
                }

                // Layers are removed in reverse list order, after all game entities.
                var layers = entitiesToDelete.OfType<LayerEntity>().ToList();
                if (layers.Count > 0)
                {
                    for (int i = layers.Count - 1; i >= 0; i--)
                    {
                        LayerEntity le = layers[i];
                        MLayerManager.Instance.RemoveLayer(le.Id);
                    }
                }
            }
        }
    }
}
