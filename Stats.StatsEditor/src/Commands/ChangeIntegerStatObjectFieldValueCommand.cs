/*
 * Sets the nullable integer of an IntegerStatObjectField undoably. The pending value and the
 * field's Value are exchanged on every Do, Undo and Redo, so the same swap both applies and
 * reverts. A null value is written to the field as it is.
 */
namespace Stats.StatsEditor.Commands
{
    using System;
    using StatsDataModel.Stats.Fields;
    using UiLibrary.Commands;

    public sealed class ChangeIntegerStatObjectFieldValueCommand : Command
    {
        private IntegerStatObjectField statObjectField;
        private int? newValue;

        public ChangeIntegerStatObjectFieldValueCommand(IntegerStatObjectField statObjectField, int? value)
            : base(string.Format("Change {0} value",
                                 statObjectField.Name))
        {
            if (statObjectField == null)
            {
                throw new ArgumentNullException(nameof(statObjectField));
            }

            this.statObjectField = statObjectField;
            newValue = value;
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
            // Example: the field holds 3 and the command is built with 7. Do writes 7 and keeps 3,
            // and Undo writes 3 back and keeps 7 for Redo.
            int? value = this.statObjectField.Value;
            this.statObjectField.Value = newValue;
            newValue = value;
        }
    }
}
