/*
 * Changes a boolean property as an undoable step, using one swap between the stored value and the
 * property's value for Do, Undo and Redo.
 */
using System;
using Genome.DataModel.Property;
using UiLibrary.Commands;

namespace Genome.AnimEditor.Commands
{
    class ModifyBooleanPropertyCommand : Command
    {
        private readonly BooleanProperty property;

        /// <summary>
        /// Holds the value the next swap writes, and afterwards the value it overwrote.
        /// </summary>
        private bool value;

        public ModifyBooleanPropertyCommand(BooleanProperty property, bool value)
            : base("Modify Boolean property")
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
        /// Example: with the property false and the command built with true, Do sets true and keeps
        /// false, Undo sets false, and Redo sets true again.
        /// </summary>
        private void SwapValues()
        {
            var previousValue = this.property.Value;
            this.property.Value = this.value;
            this.value = previousValue;
        }
    }
}
