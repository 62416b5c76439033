/*
 * Changes an integer property as an undoable step. Do, Undo and Redo each swap the stored value
 * with the property's value before the base call.
 */
using System;
using Genome.DataModel.Property;
using UiLibrary.Commands;

namespace Genome.AnimEditor.Commands
{
    class ModifyIntegerPropertyCommand : Command
    {
        private readonly IntegerProperty property;

        /// <summary>
        /// Holds the value to write next, and after a swap the value the property had before.
        /// </summary>
        private int value;

        public ModifyIntegerPropertyCommand(IntegerProperty property, int value)
            : base("Modify Integer property")
        {
            if (ReferenceEquals(property, null))
            {
                throw new ArgumentNullException("property");
            }

            this.property = property;
            this.value = value;
        }

        public override void Do()
        {
            SwapValues();
            base.Do();
        }

        public override void Undo()
        {
            SwapValues();
            base.Undo();
        }

        public override void Redo()
        {
            SwapValues();
            base.Redo();
        }

        /// <summary>
        /// Example: with the property at 4 and the command built with 10, Do gives 10 and keeps 4,
        /// Undo gives 4 and keeps 10, and Redo gives 10.
        /// </summary>
        private void SwapValues()
        {
            var previousValue = this.property.Value;
            this.property.Value = this.value;
            this.value = previousValue;
        }
    }
}
