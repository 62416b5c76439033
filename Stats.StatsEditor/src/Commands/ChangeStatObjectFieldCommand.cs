/*
 * Replaces a StatObjectField inside a StatObjectFieldContainer as an undoable
 * InsignificantCommand. The field is located by its Index rather than by key. Each Swap searches
 * the container's Items for the entry with that Index, puts the held field under that key, and
 * keeps the field it took out for the next call.
 */
namespace Stats.StatsEditor.Commands
{
    using System;
    using Stats.StatsDataModel.Stats.Fields;
    using UiLibrary.Commands;

    /// <summary>
    /// Изменение значения StatObjectField
    /// </summary>
    internal class ChangeStatObjectFieldCommand : InsignificantCommand
    {
        /// <summary>
        /// This is compared with each field's Index, not with a position in the Items enumeration.
        /// </summary>
        private int m_Position;

        private StatObjectField m_NewField;

        private StatObjectFieldContainer m_Container;

        /// <summary>
        /// None of the arguments is validated here.
        /// </summary>
        public ChangeStatObjectFieldCommand(StatObjectFieldContainer container, StatObjectField newField,
            int oldFieldPosition)
            : base($"Change stat object field")
        {
            m_Container = container;
            m_Position = oldFieldPosition;
            m_NewField = newField;
        }

        public override void Do()
        {
            base.Do();
            Swap();
        }

        public override void Undo()
        {
            Swap();
            base.Undo();
        }

        public override void Redo()
        {
            base.Redo();
            Swap();
        }

        /// <summary>
        /// The search runs again on every call. Undo therefore finds the entry only when the new
        /// field carries the same Index as the field it replaced.
        /// </summary>
        private void Swap()
        {
            string key = string.Empty;
            foreach (var pair in m_Container.Items)
            {
                // Only the first matching entry is used, because the loop breaks as soon as a key
                // is found.
                if (pair.Value.Index == m_Position)
                {
                    key = pair.Key;
                    break;
                }
            }

            StatObjectField tempField = m_Container.Items[key];
            // Example: if the entry under "hp" has Index 3 and m_Position is 3, the value under
            // "hp" is replaced and the old field is kept for Undo.
            m_Container.Items[key] = m_NewField;
            m_NewField = tempField;
        }
    }
}
