/*
 * Sets the nullable double of a FloatStatObjectField undoably. The stored value is swapped with
 * the field's Value on each Do, Undo and Redo. A null value is written to the field as it is.
 */
namespace Stats.StatsEditor.Commands
{
    using System;
    using StatsDataModel.Stats.Fields;
    using UiLibrary.Commands;

    public sealed class ChangeFloatStatObjectFieldValueCommand : Command
    {
        private readonly FloatStatObjectField model;
        private double? value;

        public ChangeFloatStatObjectFieldValueCommand(FloatStatObjectField model, double? value)
            : base($@"Change {model?.Name} field value", true)
        {
            if (model == null)
            {
                throw new ArgumentNullException(nameof(model));
            }

            this.model = model;
            this.value = value;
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
            // Example: the field holds 1.5 and the command is built with null. Do writes null and
            // keeps 1.5, and Undo writes 1.5 back.
            double? lastValue = value;
            value = model.Value;
            model.Value = lastValue;
        }
    }
}
