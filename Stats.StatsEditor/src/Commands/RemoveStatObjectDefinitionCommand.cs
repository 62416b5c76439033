/*
 * Removes a stat object definition from a stats definition's container as an undoable command.
 * Entries are keyed by Id. Do and Redo run the base class, then remove the definition and shift
 * the indexes of later siblings down by one. Undo shifts those siblings back up and re-inserts the
 * definition at its kept Index before the base undo. Unlike the field commands, it adds no child
 * commands and does not change an owner.
 */
using System;
using System.Linq;

using UiLibrary.Commands;

using Stats.StatsDataModel.Stats.Definitions;

namespace Stats.StatsEditor.Commands
{
    /// <summary>
    /// Command for removing StatObjectDefinition from StatsDefinition
    /// </summary>
    public sealed class RemoveStatObjectDefinitionCommand : Command
    {
        #region Private fields

        /// <summary>
        /// Parent stats definition
        /// </summary>
        private readonly StatsDefinition m_StatsDefinition;

        /// <summary>
        /// Stat definition which will be removed from stats definition
        /// </summary>
        private readonly StatObjectDefinition m_StatObjectDefinition;

        #endregion

        /// <summary>
        /// Creates an instance of a RemoveStatObjectDefinitionCommand
        /// </summary>
        /// <param name="statsDefinition">StatsDefinition</param>
        /// <param name="statObjectDefinition">StatObjectDefinition from StatsDefinition</param>
        public RemoveStatObjectDefinitionCommand(StatsDefinition statsDefinition, StatObjectDefinition statObjectDefinition)
            : base(string.Format("Remove {0}", statObjectDefinition?.Name))
        {
            if (null == statsDefinition)
            {
                throw new ArgumentNullException(nameof(statsDefinition));
            }

            if (null == statObjectDefinition)
            {
                throw new ArgumentNullException(nameof(statObjectDefinition));
            }

            m_StatsDefinition = statsDefinition;
            // The removed definition keeps its Index, which Undo uses to reopen its slot.
            m_StatObjectDefinition = statObjectDefinition;
        }

        /// <summary>
        /// Executes command
        /// </summary>
        public override void Do()
        {
            // The base Do runs before the removal.
            base.Do();
            RemoveDefinition();
        }

        /// <summary>
        /// Undoes command
        /// </summary>
        public override void Undo()
        {
            // The definition is re-inserted before the base undo runs, the reverse of Do.
            AddDefinition();
            base.Undo();
        }

        /// <summary>
        /// Redoes command
        /// </summary>
        public override void Redo()
        {
            base.Redo();
            RemoveDefinition();
        }

        /// <summary>
        /// Reopens the slot and re-inserts the definition; it expects the Id to be absent from the
        /// container.
        /// </summary>
        private void AddDefinition()
        {
            // The shift runs before the Add, so the returning definition is not moved. Example:
            // 0,1,2 with the definition at 1 become 0,2,3, and it then fills 1.
            foreach (StatObjectDefinition definition in
                m_StatsDefinition.Container.Items.Values
                    .Where(definition => definition.Index >= m_StatObjectDefinition.Index))
            {
                definition.Index++;
            }

            // The key is the definition's Id, so the Id must be unchanged since removal.
            m_StatsDefinition.Container.Items.Add(
                m_StatObjectDefinition.Id,
                m_StatObjectDefinition);
        }

        private void RemoveDefinition()
        {
            // Removal uses the Id key; the definition keeps its Index for a later Undo.
            m_StatsDefinition.Container.Items.Remove(m_StatObjectDefinition.Id);
            foreach (StatObjectDefinition definition in
                m_StatsDefinition.Container.Items.Values
                    .Where(definition => definition.Index > m_StatObjectDefinition.Index))
            {
                // Example: siblings 0,1,2,3 with the removed definition at 1 become 0,1,2.
                definition.Index--;
            }
        }
    }
}
