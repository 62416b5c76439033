/*
 * Switches outliner entries between item and scenery kinds and converts the underlying objects in
 * MItemManager. SwapDataModelEntities takes data-model entities whose referenced object has
 * changed kind and builds replacement wrappers of the other kind. Each replacement is moved under
 * the old owner, and its visibility is set from the level's filter. MakeItemsStatic and
 * MakeItemsInteractable narrow an entity list to referenced MItem or MScenery objects and pass
 * them to MItemManager for conversion. During that call, selection commands and entity conversion
 * are blocked on the WOPlugin. Exceptions are posted to the tool's message service rather than
 * thrown to the caller.
 */
using EoCPlugin;
using AlnoTix;
using System;
using System.Collections.Generic;
using System.Linq;
using WorldOutlinerPlugin.EoCPluginDataModel;
using WorldOutlinerPlugin.AlnoTixDataModel;
using Entity = WorldOutlinerPlugin.AlnoTixDataModel.Entity;

namespace WorldOutlinerPlugin.WorldOutliner.Helpers
{
    public static class ItemInteractabilityHelper
    {
        /// <summary>
        /// The out list holds only the replacements. Entities that are null, missing from
        /// MItemManager.Objects, or still matching their object's kind add nothing to it. The try
        /// sits inside the loop, so one failing entity posts its message and the rest are still
        /// processed.
        /// </summary>
        public static void SwapDataModelEntities(LevelEntity levelEntity, List<Entity> oldEntities, Dictionary<Guid, Entity> cachedDMEntities, out List<Entity> newEntities)
        {
            newEntities = new List<Entity>();

            foreach (Entity e in oldEntities)
            {
                try
                {
                    if (e != null)
                    {
                        if (MItemManager.Instance.Objects.TryGetValue(e.Id, out AlnoTix.Entity tfEntity))
                        {
                            GameEntity newEntity = null;

                            // A cached entity is reused only when it is the opposite kind from e.
                            // A cached entity of the same kind is ignored, and the code falls
                            // through to building a new one.
                            if (cachedDMEntities.TryGetValue(e.Id, out Entity foundCachedEntity))
                            {
                                if ((e is ItemEntity && foundCachedEntity is SceneryEntity) ||
                                    (e is SceneryEntity && foundCachedEntity is ItemEntity))
                                {
                                    // If the cached entity is not a GameEntity, the as-cast yields
                                    // null and the fallback below decides instead.
                                    newEntity = foundCachedEntity as GameEntity;
                                }
                            }

                            // ok maybe it's not cached but converted, so just create the other entity type
                            if (newEntity == null)
                            {
                                // The current type of the looked-up object decides the case. For
                                // example, an ItemEntity whose Objects entry is now an MScenery
                                // gets a new SceneryEntity. An ItemEntity whose entry is still an
                                // MItem gets nothing, so it is left out of newEntities.
                                if (e is ItemEntity && tfEntity is MScenery)
                                {
                                    newEntity = new SceneryEntity(tfEntity as MScenery);
                                }
                                else if (e is SceneryEntity && tfEntity is MItem)
                                {
                                    newEntity = new ItemEntity(tfEntity as MItem);
                                }
                            }

                            if (newEntity != null)
                            {
                                // The owner is read before it is cleared, because after the next
                                // line e no longer points to it.
                                EntityContainer oldEntityOwner = e.Owner;
                                e.Owner = null; // force the parent to relinquish the entity, so that the new entity can be added!
                                // Visibility is set before the new entity joins the owner, so it
                                // enters already matching the level's filter.
                                newEntity.IsVisible = !levelEntity.IsEntityFiltered(newEntity);
                                newEntity.Owner = oldEntityOwner;

                                newEntities.Add(newEntity);
                                
                            }
                        }
                    }
                }
                catch (Exception exc)
                {
                    ToolFramework.Instance.MessageService.PostErrorMessage(exc.Message);
                }
            }
        }

        /// <summary>
        /// Nothing happens when the WOPlugin cannot be found or no entry survives the filter. Only
        /// ItemEntity wrappers whose referenced object is an MItem not reported as an inactive
        /// cached converted item are kept, so scenery and null entries are dropped.
        /// </summary>
        public static void MakeItemsStatic(List<Entity> interactables)
        {
            try
            {
                if (ToolFramework.Instance.ServiceManagerInstance.GetService<PluginService>().GetPlugin<WOPlugin>() is WOPlugin scrPlugin)
                {
                    var filteredInteractables = interactables.Where(x =>
                        x != null &&
                        (x as ItemEntity)?.ReferencedEntity is MItem itemEntity &&
                        !MItemManager.Instance.IsInactiveCachedConvertedItem(itemEntity))
                    .Select(x => (x as ItemEntity)?.ReferencedEntity)
                    .OfType<MItem>()
                    .ToList();

                    // With an empty list, the block flags are never read or changed.
                    if (filteredInteractables != null && filteredInteractables.Count > 0)
                    {
                        // The previous block states are saved so that nested or outer blocks are
                        // put back, not simply cleared. The restore also runs when the
                        // conversion throws.
                        bool prevSelectCommandsState = scrPlugin.GetIsOperationBlocked(EBlockableOperations.EBlockableOperations_SelectionCommands);
                        bool prevConvState = scrPlugin.GetIsOperationBlocked(EBlockableOperations.EBlockableOperations_EntityConversion);
                        try
                        {
                            // Both flags are set before the conversion starts, and the finally
                            // block restores them in the reverse order.
                            scrPlugin.SetBlockOperation(EBlockableOperations.EBlockableOperations_SelectionCommands, true);
                            scrPlugin.SetBlockOperation(EBlockableOperations.EBlockableOperations_EntityConversion, true);
                            // If MItemManager.Instance is null here, nothing is converted, but the
                            // flags are still set and then restored.
                            MItemManager.Instance?.ConvertItemsToStatic(filteredInteractables);
                        }
                        finally
                        {
                            scrPlugin.SetBlockOperation(EBlockableOperations.EBlockableOperations_EntityConversion, prevConvState);
                            scrPlugin.SetBlockOperation(EBlockableOperations.EBlockableOperations_SelectionCommands, prevSelectCommandsState);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                ToolFramework.Instance.MessageService.PostErrorMessage("ItemInteractabilityHelper::MakeItemsStatic: " + exc.Message);
            }
        }

        /// <summary>
        /// This mirrors MakeItemsStatic for the other direction. Only SceneryEntity wrappers that
        /// reference an MScenery not reported as an inactive cached converted item are passed on.
        /// </summary>
        public static void MakeItemsInteractable(List<Entity> sceneries)
        {
            try
            {
                if (ToolFramework.Instance.ServiceManagerInstance.GetService<PluginService>().GetPlugin<WOPlugin>() is WOPlugin scrPlugin)
                {
                    var filteredSceneries = sceneries.Where(x =>
                        x != null &&
                        (x as SceneryEntity)?.ReferencedEntity is MScenery sceneryEntity &&
                        !MItemManager.Instance.IsInactiveCachedConvertedItem(sceneryEntity))
                    .Select(x => (x as SceneryEntity)?.ReferencedEntity)
                    .OfType<MScenery>()
                    .ToList();

                    if (filteredSceneries != null && filteredSceneries.Count > 0)
                    {
                        // Same save, block and restore order as MakeItemsStatic, including the
                        // restore when the conversion throws.
                        bool prevSelectCommandsState = scrPlugin.GetIsOperationBlocked(EBlockableOperations.EBlockableOperations_SelectionCommands);
                        bool prevConvState = scrPlugin.GetIsOperationBlocked(EBlockableOperations.EBlockableOperations_EntityConversion);
                        try
                        {
                            scrPlugin.SetBlockOperation(EBlockableOperations.EBlockableOperations_SelectionCommands, true);
                            scrPlugin.SetBlockOperation(EBlockableOperations.EBlockableOperations_EntityConversion, true);
                            // Conversion runs on the filtered MScenery list, not on the original
                            // entity list.
                            MItemManager.Instance?.ConvertItemsToInteractable(filteredSceneries);
                        }
                        finally
                        {
                            scrPlugin.SetBlockOperation(EBlockableOperations.EBlockableOperations_EntityConversion, prevConvState);
                            scrPlugin.SetBlockOperation(EBlockableOperations.EBlockableOperations_SelectionCommands, prevSelectCommandsState);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // The method name is prefixed to the message so the posted error shows which
                // conversion direction failed.
                ToolFramework.Instance.MessageService.PostErrorMessage("ItemInteractabilityHelper::MakeItemsInteractable: " + exc.Message);
            }
        }
    }
}
