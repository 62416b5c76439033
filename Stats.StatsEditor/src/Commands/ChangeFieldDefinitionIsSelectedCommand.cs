/*
 * Changes the IsSelected flag of a StatObjectFieldDefinition as an InsignificantCommand. The
 * stored flag is swapped with the definition's flag on every Do, Undo and Redo.
 */
namespace Stats.StatsEditor.Commands
{
    using System;
    using StatsDataModel.Stats.Definitions.Fields;
    using UiLibrary.Commands;

    public sealed class ChangeFieldDefinitionIsSelectedCommand : InsignificantCommand
    {
        private readonly StatObjectFieldDefinition m_FieldDefinition;
        /// <summary>
        /// The flag to apply. After each swap it holds the flag that was replaced.
        /// </summary>
        private bool m_IsSelected;

        public ChangeFieldDefinitionIsSelectedCommand(StatObjectFieldDefinition fieldDefinition, bool isSelected)
            : base(string.Format("Change {0} selection", fieldDefinition.Name))
        {
            if (fieldDefinition == null)
            {
                throw new ArgumentNullException(nameof(fieldDefinition));
            }

            m_FieldDefinition = fieldDefinition;
            m_IsSelected = isSelected;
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

        private void Swap()
        {
            // If the command is built with the flag the definition already has, the swap writes
            // the same value, and Undo then changes nothing.
            bool lastValue = m_IsSelected;
            m_IsSelected = m_FieldDefinition.IsSelected;
            m_FieldDefinition.IsSelected = lastValue;
        }
    }
}
