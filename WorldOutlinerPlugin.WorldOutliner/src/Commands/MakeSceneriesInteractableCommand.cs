/*
 * Turns a list of static scenery entities into interactable ones as an undoable command, mirroring
 * MakeInteractablesSceneryCommand with the helper calls swapped. Every call converts the current
 * list, lets SwapDataModelEntities produce replacement entities through its out list, caches the
 * converted entities by Id, and keeps the replacements for the next call. Because each call
 * consumes the previous call's output, the fields only pair correctly in do/undo/redo order.
 */
using System.Collections.Generic;
using System.Linq;

using UiLibrary.Commands;

using WorldOutlinerPlugin.EoCPluginDataModel;
using WorldOutlinerPlugin.AlnoTixDataModel;

namespace WorldOutlinerPlugin.WorldOutliner.Commands
{
    internal class MakeSceneriesInteractableCommand : Command
    {
        /// <summary>
        /// Entities keyed by Id, starting as the input entities themselves. Duplicate Ids make
        /// ToDictionary throw, in the constructor as well as in each call.
        /// </summary>
        private Dictionary<System.Guid, Entity> m_CachedItems;
        private List<Entity> m_SceneriesToMakeInteractable;
        private LevelEntity m_LevelEntity;

        public MakeSceneriesInteractableCommand(List<Entity> sceneriesToMakeInteractable, LevelEntity levelEntity) : base("Make Item Interactable", true)
        {
            if (sceneriesToMakeInteractable == null)
            {
                throw new System.ArgumentNullException("sceneriesToMakeInteractable");
            }

            m_SceneriesToMakeInteractable = sceneriesToMakeInteractable;
            m_CachedItems = sceneriesToMakeInteractable.ToDictionary(x => x.Id, x => x);
            m_LevelEntity = levelEntity;
        }

        public override void Do()
        {
            base.Do();
            List<Entity> futureItems = null;
            Helpers.ItemInteractabilityHelper.MakeItemsInteractable(m_SceneriesToMakeInteractable);
            Helpers.ItemInteractabilityHelper.SwapDataModelEntities(m_LevelEntity, m_SceneriesToMakeInteractable, m_CachedItems, out futureItems);
            // Built from the list before it is reassigned, so the cache holds the entities
            // converted in this call.
            m_CachedItems = m_SceneriesToMakeInteractable.ToDictionary(x => x.Id, x => x);
            m_SceneriesToMakeInteractable = futureItems;
        }

        public override void Undo()
        {
            List<Entity> futureItems = null;
            // Undo reverses the conversion on the replacement entities produced by the previous
            // call.
            Helpers.ItemInteractabilityHelper.MakeItemsStatic(m_SceneriesToMakeInteractable);
            Helpers.ItemInteractabilityHelper.SwapDataModelEntities(m_LevelEntity, m_SceneriesToMakeInteractable, m_CachedItems, out futureItems);
            m_CachedItems = m_SceneriesToMakeInteractable.ToDictionary(x => x.Id, x => x);
            m_SceneriesToMakeInteractable = futureItems;
            base.Undo();
        }

        public override void Redo()
        {
            base.Redo();
            List<Entity> futureItems = null;
            Helpers.ItemInteractabilityHelper.MakeItemsInteractable(m_SceneriesToMakeInteractable);
            Helpers.ItemInteractabilityHelper.SwapDataModelEntities(m_LevelEntity, m_SceneriesToMakeInteractable, m_CachedItems, out futureItems);
            m_CachedItems = m_SceneriesToMakeInteractable.ToDictionary(x => x.Id, x => x);
            m_SceneriesToMakeInteractable = futureItems;
        }
    }
}
