/*
 * Sets the EnumerationItem chosen in an EnumerationStatObjectField undoably. The stored item and
 * the field's Value trade places on every Do, Undo and Redo, so the same swap both applies and
 * reverts the choice.
 */
namespace Stats.StatsEditor.Commands
{
    using System;
    using StatsDataModel.Stats.Fields;
    using StatsDataModel.Stats.Types.Enumeration;
    using UiLibrary.Commands;

    public sealed class ChangeEnumerationStatObjectFieldValueCommand : Command
    {
        private EnumerationStatObjectField statObjectField;
        /// <summary>
        /// The item to select, which may be null since only the field is checked. After each swap
        /// it holds the item that was selected before.
        /// </summary>
        private EnumerationItem newValue;

        public ChangeEnumerationStatObjectFieldValueCommand(EnumerationStatObjectField statObjectField, EnumerationItem item)
            : base(string.Format("Change {0} value", statObjectField.Name))
        {
            if (statObjectField == null)
            {
                throw new ArgumentNullException(nameof(statObjectField));
            }

            this.statObjectField = statObjectField;
            newValue = item;
        }

        public override void Do()
        {
            base.Do();
            SwapValues();
        }

        public override void Undo()
        {
            SwapValues();
            base.Undo();
        }

        public override void Redo()
        {
            base.Redo();
            SwapValues();
        }

        private void SwapValues()
        {
            // Example: the field holds item X and the command is built with Y. Do selects Y and
            // keeps X, and Undo selects X again.
            EnumerationItem value = this.statObjectField.Value;
            this.statObjectField.Value = newValue;
            newValue = value;
        }
    }
}
