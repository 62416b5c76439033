/*
 * Replaces the StatObject stored under a name in a Stats container with another object of the same
 * name, as an undoable command. Swap puts the held object into the container and keeps the one it
 * displaced. It then trades Owner, Index and VisibleIndex between the two, so the object in the
 * container takes over the outgoing object's ownership and positions. Do, Redo and Undo all call
 * Swap, and a second Swap restores the earlier state.
 */
namespace Stats.StatsEditor.Commands
{
    using System;
    using Stats.StatsDataModel.Stats.Object;
    using UiLibrary.Commands;

    /// <summary>
    /// Команда для замены стата
    /// </summary>
    public sealed class ReplaceStatObjectCommand : Command
    {
        private readonly Stats.StatsDataModel.Stats.Stats stats;

        private StatObject statObject;

        public ReplaceStatObjectCommand(Stats.StatsDataModel.Stats.Stats stats, StatObject statObject)
            : base($"Replace {statObject?.Name}")
        {
            if (null == stats)
            {
                throw new ArgumentNullException("stats");
            }

            if (null == statObject)
            {
                throw new ArgumentNullException("statObject");
            }


            // A replacement is accepted only if a stat with the same name is already present,
            // because Swap reads that key.
            if (!stats.Container.Items.ContainsKey(statObject.Name))
            {
                throw new ArgumentException(string.Format("Cannot replace stat {0}. Stats collection doesn't contain stat with this name", statObject.Name));
            }

            this.stats = stats;
            this.statObject = statObject;
        }

        public override void Do()
        {
            base.Do();
            Swap();
        }

        /// <summary>
        /// Redo swaps before base.Redo, while Undo calls base.Undo before swapping.
        /// </summary>
        public override void Redo()
        {
            Swap();
            base.Redo();
        }

        public override void Undo()
        {
            base.Undo();
            Swap();
        }

        private void Swap()
        {
            // Example: the container holds A under "hp" and the command holds B; afterwards the
            // container holds B, the command holds A, and B has A's Owner, Index and VisibleIndex.
            var item = stats.Container.Items[statObject.Name];
            stats.Container.Items[statObject.Name] = statObject;
            statObject = item;

            // правим owner у статов
            item = stats.Container.Items[statObject.Name];
            // item is now the incoming object and statObject is the displaced one, so the trade
            // below gives the incoming object the old owner.
            var ownerTemp = item.Owner;
            item.Owner = statObject.Owner;
            statObject.Owner = ownerTemp;

            // правим позиции изменения
            uint indexTemp = item.Index;
            // Both Index and VisibleIndex are traded, so the container's order is unchanged by the
            // replacement.
            item.Index = statObject.Index;
            statObject.Index = indexTemp;

            indexTemp = item.VisibleIndex;
            item.VisibleIndex = statObject.VisibleIndex;
            statObject.VisibleIndex = indexTemp;
        }
    }
}
