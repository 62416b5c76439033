/*
 * Removes a StatObject from a Stats container as an undoable command, keeping both its Index and
 * its VisibleIndex sequences dense. Removal deletes the entry by name and lowers every higher
 * Index and VisibleIndex by one. Adding it back raises every value at or above the stat's own
 * Index and VisibleIndex and re-inserts the stat under its name. Do and Redo remove, and Undo
 * adds.
 */
namespace Stats.StatsEditor.Commands
{
    using System;
    using System.Linq;
    using Stats.StatsDataModel.Stats.Object;
    using UiLibrary.Commands;

    /// <summary>
    /// Команда для удаления стата
    /// </summary>
    public class RemoveStatObjectCommand : Command
    {
        private readonly Stats.StatsDataModel.Stats.Stats stats;

        private readonly StatObject statObject;

        /// <summary>
        /// The null-conditional lets the description text be built for a null stat, and the check
        /// below then throws.
        /// </summary>
        public RemoveStatObjectCommand(Stats.StatsDataModel.Stats.Stats stats, StatObject statObject)
            : base($"Remove {statObject?.Name}")
        {
            if (null == stats)
            {
                throw new ArgumentNullException("stats");
            }

            if (null == statObject)
            {
                throw new ArgumentNullException("statObject");
            }

            this.stats = stats;
            this.statObject = statObject;
        }

        /// <summary>
        /// Here the removal happens before base.Do. Undo calls base.Undo first and only then
        /// re-adds the stat.
        /// </summary>
        public override void Do()
        {
            RemoveStat();
            base.Do();
        }

        public override void Undo()
        {
            base.Undo();
            AddStat();
        }

        public override void Redo()
        {
            RemoveStat();
            base.Redo();
        }

        /// <summary>
        /// Both shifts use greater-or-equal, so the stat's old slots are freed in both orderings
        /// before it is re-inserted. Example: Index values 0, 1 and 2 with the removed stat at 1
        /// become 0 and 1, and on Undo the entry at 1 goes back to 2.
        /// </summary>
        private void AddStat()
        {
            foreach (var stat in stats.Container.Items.Values.Where(stat => stat.Index >= statObject.Index))
            {
                ++stat.Index;
            }

            foreach (var stat in stats.Container.Items.Values.Where(stat => stat.VisibleIndex >= statObject.VisibleIndex))
            {
                ++stat.VisibleIndex;
            }

            // The stat is inserted under its Name, so that name must still be free in the
            // container.
            stats.Container.Items.Add(statObject.Name, statObject);
        }

        private void RemoveStat()
        {
            // Indexes are shifted only when an entry with that name was actually removed; an
            // absent name leaves the container untouched.
            if (stats.Container.Items.Remove(statObject.Name))
            {
                foreach (var stat in stats.Container.Items.Values.Where(stat => stat.Index > statObject.Index))
                {
                    --stat.Index;
                }

                foreach (var stat in stats.Container.Items.Values.Where(stat => stat.VisibleIndex > statObject.VisibleIndex))
                {
                    --stat.VisibleIndex;
                }
            }
        }
    }
}
