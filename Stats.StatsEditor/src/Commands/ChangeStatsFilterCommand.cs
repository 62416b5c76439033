using System;

using Stats.StatsDataModel.Stats;
using Stats.StatsDataModel.Stats.Filter;

using UiLibrary.Commands;

namespace Stats.StatsEditor.Commands
{
    /// <summary>
    /// Command for changing stats filter
    /// </summary>
    public class ChangeStatsFilterCommand : InsignificantCommand
    {
        #region Private fields

        /// <summary>
        /// Holds the filter that is not currently applied; each swap exchanges it with the one on
        /// the stats. A null filter is accepted and is labelled "Clear filter".
        /// </summary>
        private Filter filter;

        private readonly StatsDataModel.Stats.Stats stats;

        #endregion

        /// <summary>
        /// Creates an instance of a ChangeStatsFilterCommand
        /// </summary>
        /// <param name="stats">Stats</param>
        /// <param name="filter">Filter</param>
        public ChangeStatsFilterCommand(StatsDataModel.Stats.Stats stats, Filter filter)
            : base(null != filter && !filter.IsEmpty ? "Apply filter" : "Clear filter")
        {
            if (null == stats)
            {
                throw new ArgumentNullException(nameof(stats));
            }

            this.stats = stats;
            this.filter = filter;
        }

        /// <summary>
        /// Executes command
        /// </summary>
        public override void Do()
        {
            // The same swap serves Do, Undo and Redo, because exchanging twice restores the
            // original filter.
            Swap();
            base.Do();
        }

        /// <summary>
        /// Undoes command
        /// </summary>
        public override void Undo()
        {
            base.Undo();
            Swap();
        }

        /// <summary>
        /// Redoes command
        /// </summary>
        public override void Redo()
        {
            Swap();
            base.Redo();
        }

        /// <summary>
        /// Swaps filters
        /// </summary>
        private void Swap()
        {
            // The new filter is set before base.Do runs, unlike most commands here, which call
            // base first.
            Filter tempFilter = this.filter;
            this.filter = stats.Filter;
            stats.Filter = tempFilter;
        }
    }
}
