/*
 * Expands outliner entities whose full name contains every word of a text filter, along with their
 * ancestors, and collapses them again on undo. The search walks the tree from the level entity and
 * calls ExpandToRoot on each match. ExpandToRoot records only the entities it switched from
 * collapsed to expanded, so Undo leaves alone anything that was already expanded.
 */
using System.Collections.Generic;
using System.Linq;

using UiLibrary.Commands;

using WorldOutlinerPlugin.EoCPluginDataModel;
using WorldOutlinerPlugin.AlnoTixDataModel;

namespace WorldOutlinerPlugin.WorldOutliner.Commands
{
    internal class ExpandEntitiesMatchingSearchCriteriaCommand : InsignificantCommand
    {
        private List<Entity> m_ExpandedEntities = new List<Entity>();
        private readonly LevelEntity m_LevelEntity;
        private string m_TextFilter;

        public ExpandEntitiesMatchingSearchCriteriaCommand(LevelEntity levelEntity, string textFilter) : base("Expand entities matching search criteria command")
        {
            if (levelEntity == null)
            {
                throw new System.ArgumentNullException("levelEntity");
            }

            m_LevelEntity = levelEntity;
            m_TextFilter = textFilter;
        }

        /// <summary>
        /// Expands the entity and each owner up to the top. Only entities that were collapsed are
        /// recorded, so a shared ancestor is recorded once.
        /// </summary>
        private void ExpandToRoot(Entity entity)
        {
            if (!entity.IsExpanded)
            {
                entity.IsExpanded = true;
                m_ExpandedEntities.Add(entity);
            }

            if (entity.OwnerEntity != null)
            {
                ExpandToRoot(entity.OwnerEntity);
            }
        }

        private void ExpandEntitiesMatchingSearchCriteria()
        {
            Stack<Entity> entitiesToCheck = new Stack<Entity>();
            entitiesToCheck.Push(m_LevelEntity);

            // Matching ignores case and word order. The filter "Oak  tree" gives ["oak", "tree"],
            // which matches "TreeOak_01". A filter of only spaces gives no words, so nothing is
            // expanded.
            string[] filters = m_TextFilter.ToLower().Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);

            while (filters.Length > 0 && entitiesToCheck.Count > 0)
            {
                Entity nextEntityToCheck = entitiesToCheck.Pop();

                EntityContainer futureItems = nextEntityToCheck.Container;

                foreach (KeyValuePair<System.Guid, Entity> subEntity in futureItems.Entities)
                {
                    // Only layers are searched deeper, but every child is still tested against the
                    // filter.
                    if (subEntity.Value is LayerEntity)
                    {
                        entitiesToCheck.Push(subEntity.Value);
                    }

                    string name = subEntity.Value.FullName.ToLower();
                    bool filtersMatched = filters.All(w => name.Contains(w));
                    if (filtersMatched)
                    {
                        ExpandToRoot(subEntity.Value);
                    }
                }
            }
        }

        private void CollapseExpandedEntities()
        {
            foreach (Entity ee in m_ExpandedEntities)
            {
                // The level entity stays expanded even if this command expanded it.
                if (!(ee is LevelEntity))
                {
                    ee.IsExpanded = false;
                }
            }

            m_ExpandedEntities.Clear();
        }

        public override void Do()
        {
            base.Do();
            ExpandEntitiesMatchingSearchCriteria();
        }

        public override void Undo()
        {
            CollapseExpandedEntities();
            base.Undo();
        }

        public override void Redo()
        {
            base.Redo();
            ExpandEntitiesMatchingSearchCriteria();
        }
    }
}
