/*
 * Changes which field definition the stats are sorted by and in which order, then renumbers the
 * VisibleIndex of every non-empty stat object. SwapSortFields exchanges, by reference, the stored
 * definition with the stats' current sorting definition. Do and Redo swap and then apply the new
 * order, while Undo restores the old order first and then swaps back. Sort groups each top-level
 * stat with the substats that follow it and orders the groups by the sort field's SortValue or by
 * Index. It then numbers every parent and its substats in one running sequence, so substats stay
 * right after their parent.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UiLibrary.Commands;

using Stats.StatsDataModel.Stats;
using Stats.StatsDataModel.Stats.Definitions.Fields;
using Stats.StatsDataModel.Stats.Object;

namespace Stats.StatsEditor.Commands
{
    /// <summary>
    /// Command for changing sort field name
    /// </summary>
    public sealed class ChangeSortFieldNameCommand : InsignificantCommand
    {
        #region Hierarchical stat

        /// <summary>
        /// Container for organizing hierarchical stat
        /// </summary>
        private class HierarchicalStat
        {
            #region Properties

            /// <summary>
            /// Parent stat object
            /// </summary>
            public StatObject Parent { get; set; }

            /// <summary>
            /// Child stat objects
            /// </summary>
            public List<StatObject> Children { get; set; } = new List<StatObject>();

            #endregion
        }

        #endregion

        #region Private fields

        /// <summary>
        /// Field definition for sorting
        /// </summary>
        private StatObjectFieldDefinition m_FieldDefinition;

        /// <summary>
        /// Stats
        /// </summary>
        private readonly StatsDataModel.Stats.Stats m_Stats;

        /// <summary>
        /// New sort order
        /// </summary>
        private readonly StatObjectFieldDefinition.ESortOrder m_NewSortOrder;

        /// <summary>
        /// Old sort order
        /// </summary>
        private readonly StatObjectFieldDefinition.ESortOrder m_OldSortOrder;

        #endregion

        /// <summary>
        /// Creates an instance of a ChangeSortFieldNameCommand
        /// </summary>
        /// <param name="stats">Stats</param>
        /// <param name="fieldDefinition">Implied to be not null</param>
        /// <param name="order"></param>
        public ChangeSortFieldNameCommand(
            StatsDataModel.Stats.Stats stats,
            StatObjectFieldDefinition fieldDefinition,
            StatObjectFieldDefinition.ESortOrder order)
            : base(string.IsNullOrEmpty(fieldDefinition?.DisplayName)
                    ? "Clear sorting"
                    : string.Format("Sort by {0} ", fieldDefinition.DisplayName))
        {
            if (null == stats)
            {
                throw new ArgumentNullException(nameof(stats));
            }

            m_Stats = stats;
            m_FieldDefinition = fieldDefinition;
            // The old order is read from the definition passed in, not from the current sorting
            // definition; a null definition gives None.
            m_OldSortOrder = fieldDefinition?.SortOrder ?? StatObjectFieldDefinition.ESortOrder.None;
            // The order applied to the passed definition once it becomes the sorting definition.
            m_NewSortOrder = order;
        }

        /// <summary>
        /// Executes command
        /// </summary>
        public override void Do()
        {
            base.Do();
            SwapSortFields();
            // After the swap, the sorting definition is the one passed in. When it is null
            // (clearing the sort), no order is set and Sort falls back to Index.
            if (null != m_Stats.SortingFieldDefinition)
                m_Stats.SortingFieldDefinition.SortOrder = m_NewSortOrder;
            Sort();
        }

        /// <summary>
        /// Undoes command
        /// </summary>
        public override void Undo()
        {
            // The passed definition's old order is restored while it is still the sorting
            // definition, before the swap puts the previous one back.
            if (null != m_Stats.SortingFieldDefinition)
                m_Stats.SortingFieldDefinition.SortOrder = m_OldSortOrder;
            SwapSortFields();
            Sort();
            base.Undo();
        }

        /// <summary>
        /// Redoes command
        /// </summary>
        public override void Redo()
        {
            base.Redo();
            // Redo follows the same sequence as Do: swap, apply the new order, then sort.
            SwapSortFields();
            if (null != m_Stats.SortingFieldDefinition)
                m_Stats.SortingFieldDefinition.SortOrder = m_NewSortOrder;
            Sort();
        }

        /// <summary>
        /// Exchanges the stored definition with the stats' sorting definition without copying. If
        /// both are the same reference, nothing is swapped and only SortOrder changes. Example:
        /// passing the current sort column with Descending flips its direction.
        /// </summary>
        private void SwapSortFields()
        {
            // just setting handle to the Stats sort fields.
            // no deep copying is involved
            if (!ReferenceEquals(m_FieldDefinition, m_Stats.SortingFieldDefinition))
            {
                StatObjectFieldDefinition temp = m_FieldDefinition;
                m_FieldDefinition = m_Stats.SortingFieldDefinition;
                m_Stats.SortingFieldDefinition = temp;
            }
        }

        /// <summary>
        /// Recomputes VisibleIndex from the current sorting definition; it reads and writes no
        /// command state.
        /// </summary>
        public void Sort()
        {
            var hierarchicalStats = new List<HierarchicalStat>();
            HierarchicalStat last = null;
            // The grouping relies on NonEmptyStatObjects listing each substat after its parent.
            foreach (StatObject statObject in m_Stats.Container.NonEmptyStatObjects)
            {
                // checking if stat object is a substat
                // if so it's put in the last hierarchical stat children collections
                if (statObject.IsSubStat)
                {
                    // A substat that appears before any parent has no group and keeps its old
                    // VisibleIndex.
                    last?.Children.Add(statObject);
                }
                else // if not it's put as a parent for next substats 
                {
                    last = new HierarchicalStat
                    {
                        Parent = statObject
                    };
                    hierarchicalStats.Add(last);
                }
            }

            List<HierarchicalStat> statsFiltered = null;

            // A null sorting definition is treated as None.
            switch (m_Stats.SortingFieldDefinition?.SortOrder ?? StatObjectFieldDefinition.ESortOrder.None)
            {
                case StatObjectFieldDefinition.ESortOrder.None:
                    // With no sort order, groups keep the order of their parents' Index.
                    statsFiltered = hierarchicalStats.OrderBy(stat => stat.Parent.Index).ToList();
                    break;
                case StatObjectFieldDefinition.ESortOrder.Ascending:
                    // Groups are ordered by the SortValue of the parent's field under the sorting
                    // definition's Name; each parent's container must hold that key. Children are
                    // not reordered, and OrderBy is stable, so ties keep their previous order.
                    statsFiltered =
                        hierarchicalStats.OrderBy(
                            stat => stat.Parent.Container.Items[m_Stats.SortingFieldDefinition.Name].SortValue).ToList();
                    break;
                case StatObjectFieldDefinition.ESortOrder.Descending:
                    statsFiltered =
                        hierarchicalStats
                            .OrderByDescending(
                                stat => stat.Parent.Container.Items[m_Stats.SortingFieldDefinition.Name].SortValue).ToList();
                    break;
                default:
                    // Reached only for a SortOrder value outside the three handled members.
                    throw new ArgumentOutOfRangeException(
                        $"Can't get next enumeration member from {m_Stats.SortingFieldDefinition.SortOrder}");
            }

            // Example: groups P1 (children S1, S2) and P2 get P1=0, S1=1, S2=2, P2=3.
            uint i = 0;
            foreach (HierarchicalStat hierarchicalStat in statsFiltered)
            {
                hierarchicalStat.Parent.VisibleIndex = i++;
                foreach (StatObject substat in hierarchicalStat.Children)
                {
                    substat.VisibleIndex = i++;
                }
            }
        }
    }
}
