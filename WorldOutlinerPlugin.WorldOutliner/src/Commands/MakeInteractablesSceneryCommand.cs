/*
 * Turns a list of interactable entities into static scenery as an undoable command, and turns them
 * back on undo. Each call converts the current list through ItemInteractabilityHelper;
 * SwapDataModelEntities then returns replacement entities, which become the list for the next
 * call. m_CachedItems is rebuilt from the list just converted. Do, Undo and Redo therefore
 * alternate the two fields, and they stay matched only in do/undo/redo order.
 */
using System.Collections.Generic;
using System.Linq;

using UiLibrary.Commands;

using WorldOutlinerPlugin.EoCPluginDataModel;
using WorldOutlinerPlugin.AlnoTixDataModel;

namespace WorldOutlinerPlugin.WorldOutliner.Commands
{
    internal class MakeInteractablesSceneryCommand : Command
    {
        /// <summary>
        /// Entities keyed by Id. At construction these are the input entities; afterwards they are
        /// the ones passed to the previous call. ToDictionary throws on duplicate Ids.
        /// </summary>
        private Dictionary<System.Guid, Entity> m_CachedItems;
        private List<Entity> m_InteractablesToMakeScenery;
        private LevelEntity m_LevelEntity;

        public MakeInteractablesSceneryCommand(List<Entity> interactablesToMakeScenery, LevelEntity levelEntity) : base("Make Item Static", true)
        {
            if (interactablesToMakeScenery == null)
            {
                throw new System.ArgumentNullException("interactablesToMakeScenery");
            }

            m_InteractablesToMakeScenery = interactablesToMakeScenery;
            m_CachedItems = interactablesToMakeScenery.ToDictionary(x => x.Id, x => x);
            m_LevelEntity = levelEntity;
        }

        public override void Do()
        {
            base.Do();
            List<Entity> futureItems = null;
            Helpers.ItemInteractabilityHelper.MakeItemsStatic(m_InteractablesToMakeScenery);
            Helpers.ItemInteractabilityHelper.SwapDataModelEntities(m_LevelEntity, m_InteractablesToMakeScenery, m_CachedItems, out futureItems);
            // The cache is rebuilt before the list is replaced, so it holds the entities just
            // converted.
            m_CachedItems = m_InteractablesToMakeScenery.ToDictionary(x => x.Id, x => x);
            m_InteractablesToMakeScenery = futureItems;
        }

        public override void Undo()
        {
            List<Entity> futureItems = null;
            Helpers.ItemInteractabilityHelper.MakeItemsInteractable(m_InteractablesToMakeScenery);
            Helpers.ItemInteractabilityHelper.SwapDataModelEntities(m_LevelEntity, m_InteractablesToMakeScenery, m_CachedItems, out futureItems);
            m_CachedItems = m_InteractablesToMakeScenery.ToDictionary(x => x.Id, x => x);
            m_InteractablesToMakeScenery = futureItems;
            // base.Undo runs after the helpers, the reverse of Do and Redo.
            base.Undo();
        }

        public override void Redo()
        {
            base.Redo();
            List<Entity> futureItems = null;
            Helpers.ItemInteractabilityHelper.MakeItemsStatic(m_InteractablesToMakeScenery);
            Helpers.ItemInteractabilityHelper.SwapDataModelEntities(m_LevelEntity, m_InteractablesToMakeScenery, m_CachedItems, out futureItems);
            m_CachedItems = m_InteractablesToMakeScenery.ToDictionary(x => x.Id, x => x);
            m_InteractablesToMakeScenery = futureItems;
        }
    }
}
