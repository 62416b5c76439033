/*
 * Replaces an enumeration list field's item list with another list as an undoable command. Each
 * Do, Undo and Redo swaps the stored list with the field's current list, so every call switches
 * between the two list references.
 */
using System;
using System.Collections.Generic;

using UiLibrary.Commands;

using Stats.StatsDataModel.Stats.Fields;
using Stats.StatsDataModel.Stats.Types.Enumeration;

namespace Stats.StatsEditor.Commands
{
    /// <summary>
    /// Command for changing enumeration field values
    /// </summary>
    public sealed class ChangeEnumerationListFieldValuesCommand : Command
    {
        #region Private fields

        /// <summary>
        /// The field whose Items list is replaced.
        /// </summary>
        private readonly EnumerationListStatObjectField m_Field;

        /// <summary>
        /// Always holds the list that is not currently on the field: the new list before Do, and
        /// the previous list after Do.
        /// </summary>
        private List<EnumerationItem> m_EnumList;

        #endregion

        /// <summary>
        /// Creates an instance of a ChangeEnumerationListFieldValuesCommand
        /// </summary>
        /// <param name="field">EnumerationListStatObjectField</param>
        /// <param name="enumList">Enumeration values list</param>
        public ChangeEnumerationListFieldValuesCommand(EnumerationListStatObjectField field, List<EnumerationItem> enumList)
            : base(string.Format("Change {0} value", field.StatObjectFieldDefinition.DisplayName))
        {
            if (null == field)
            {
                throw new ArgumentNullException(nameof(field));
            }

            if (null == enumList)
            {
                throw new ArgumentNullException(nameof(enumList));
            }

            m_Field = field;
            // The list reference is stored, not copied, so changes the caller makes to this list
            // later still take effect on the next swap.
            m_EnumList = enumList;
        }

        /// <summary>
        /// Executes command
        /// </summary>
        public override void Do()
        {
            base.Do();
            // The base class runs before the list is swapped.
            SwapValues();
        }

        /// <summary>
        /// Undoes command
        /// </summary>
        public override void Undo()
        {
            // Undo swaps first and then runs the base undo, the reverse of Do.
            SwapValues();
            base.Undo();
        }

        /// <summary>
        /// Redoes command
        /// </summary>
        public override void Redo()
        {
            base.Redo();
            SwapValues();
        }

        /// <summary>
        /// Swaps enumeration values
        /// </summary>
        private void SwapValues()
        {
            // Only references are exchanged. After the swap the field holds the stored list, and
            // the command keeps the field's previous list for the next call.
            List<EnumerationItem> tempEnumList = m_Field.Items;
            m_Field.Items = m_EnumList;
            m_EnumList = tempEnumList;
        }
    }
}
