using System;
using System.Collections.Generic;
using AlnoTix;
using DortaLor;

namespace EoCPlugin
{
    public partial class MItemManager
    {
        /// <summary>
        /// Raised after a batch of items became scenery or scenery became items; the world
        /// outliner swaps its rows from it. Pre holds the old objects, post the new ones, both by
        /// GUID (a converted object keeps its GUID).
        /// </summary>
        public event EventHandler<ConversionEventArgs> EntitiesConverted;

        /// <summary>
        /// The objects a conversion replaced. They stay around (an undo may bring them back) but
        /// are no longer in the level, so callers skip them.
        /// </summary>
        private readonly HashSet<Entity> m_InactiveConvertedItems = new HashSet<Entity>();

        /// <summary>
        /// True for an item or scenery object that a conversion has replaced.
        /// </summary>
        public bool IsInactiveCachedConvertedItem(Entity entity)
        {
            return entity != null && m_InactiveConvertedItems.Contains(entity);
        }

        /// <summary>
        /// Turns a scenery object into an item of the same templates: the item takes over the
        /// scenery's settings, place and GUID, the scenery leaves its controller.
        /// </summary>
        public unsafe MItem ConvertToItem(MScenery scenery)
        {
            MItem item = new MItem(this, scenery.GetClientItemTemplate(), scenery.GetServerItemTemplate());
            item.CopyFrom(scenery);
            item.GUID = scenery.GUID;
            scenery.DestroyGizmo();
            scenery.Controller.RemoveObject(scenery);
            m_InactiveConvertedItems.Add(scenery);
            m_InactiveConvertedItems.Remove(item);
            AddObject(item, true);
            return item;
        }

        /// <summary>
        /// Turns an item into scenery of the same templates (the reverse of ConvertToItem).
        /// </summary>
        public unsafe MScenery ConvertToScenery(MItem item)
        {
            MScenery scenery = new MScenery(this, (eoc.ItemTemplate*)item.GetClientTemplate(), (eoc.ItemTemplate*)item.GetServerTemplate());
            scenery.CopyFrom(item);
            scenery.GUID = item.GUID;
            item.DestroyGizmo();
            item.Controller.RemoveObject(item);
            m_InactiveConvertedItems.Add(item);
            m_InactiveConvertedItems.Remove(scenery);
            AddObject(scenery, true);
            return scenery;
        }

        /// <summary>
        /// Makes the given items static scenery and raises EntitiesConverted once for the batch.
        /// Items already replaced by an earlier conversion are skipped.
        /// </summary>
        public void ConvertItemsToStatic(IEnumerable<MItem> items)
        {
            Dictionary<Guid, Entity> pre = new Dictionary<Guid, Entity>();
            Dictionary<Guid, Entity> post = new Dictionary<Guid, Entity>();
            foreach (MItem item in items)
            {
                if (item == null || IsInactiveCachedConvertedItem(item) || pre.ContainsKey(item.GUID))
                    continue;
                pre[item.GUID] = item;
                MScenery scenery = ConvertToScenery(item);
                post[scenery.GUID] = scenery;
            }
            RaiseEntitiesConverted(pre, post, typeof(MItem), typeof(MScenery));
        }

        /// <summary>
        /// Makes the given scenery objects interactable items and raises EntitiesConverted once.
        /// </summary>
        public void ConvertItemsToInteractable(IEnumerable<MScenery> sceneries)
        {
            Dictionary<Guid, Entity> pre = new Dictionary<Guid, Entity>();
            Dictionary<Guid, Entity> post = new Dictionary<Guid, Entity>();
            foreach (MScenery scenery in sceneries)
            {
                if (scenery == null || IsInactiveCachedConvertedItem(scenery) || pre.ContainsKey(scenery.GUID))
                    continue;
                pre[scenery.GUID] = scenery;
                MItem item = ConvertToItem(scenery);
                post[item.GUID] = item;
            }
            RaiseEntitiesConverted(pre, post, typeof(MScenery), typeof(MItem));
        }

        private void RaiseEntitiesConverted(Dictionary<Guid, Entity> pre, Dictionary<Guid, Entity> post, Type previousType, Type newType)
        {
            if (pre.Count == 0)
                return;
            EventHandler<ConversionEventArgs> handler = EntitiesConverted;
            if (handler != null)
                handler(this, new ConversionEventArgs(pre, post, previousType, newType));
        }
    }
}
