/*
 * Changes a string property as an undoable step. Do, Undo and Redo each swap the stored string
 * with the property's value and then call the base.
 */
using System;
using Genome.DataModel.Property;
using UiLibrary.Commands;

namespace Genome.AnimEditor.Commands
{
    class ModifyStringPropertyCommand : Command
    {
        private readonly StringProperty property;

        /// <summary>
        /// Holds the string the next swap writes, and after it the string that was replaced. A null
        /// passed to the constructor is kept as is.
        /// </summary>
        private string value;

        public ModifyStringPropertyCommand(StringProperty property, string value)
            : base("Modify String property")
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
        /// Example: with the property at "x" and "y" requested, Do writes "y" and keeps "x", Undo
        /// writes "x", and Redo writes "y".
        /// </summary>
        private void SwapValues()
        {
            var previousValue = this.property.Value;
            this.property.Value = this.value;
            this.value = previousValue;
        }
    }
}
