/*
 * Changes a float property as an undoable step. Do, Undo and Redo each swap the stored value with
 * the property's value and then call the base.
 */
using System;
using Genome.DataModel.Property;
using UiLibrary.Commands;

namespace Genome.AnimEditor.Commands
{
    class ModifyFloatPropertyCommand : Command
    {
        private readonly FloatProperty property;

        /// <summary>
        /// Holds the value the next swap writes, and afterwards the one it replaced.
        /// </summary>
        private float value;

        public ModifyFloatPropertyCommand(FloatProperty property, float value)
            : base("Modify Float property")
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
        /// Example: with the property at 0.5 and the command built with 2.0, Do writes 2.0 and
        /// keeps 0.5, Undo writes 0.5, and Redo writes 2.0.
        /// </summary>
        private void SwapValues()
        {
            var previousValue = this.property.Value;
            this.property.Value = this.value;
            this.value = previousValue;
        }
    }
}
