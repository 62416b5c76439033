/*
 * Changes a Rotator3 property as an undoable step. A single swap serves Do, Undo and Redo, and
 * Clone() is taken of the incoming value and of the property's current value.
 */
using System;
using Genome.DataModel.Property;
using BelraLor;
using UiLibrary.Commands;

namespace Genome.AnimEditor.Commands
{
    class ModifyRotator3PropertyCommand : Command
    {
        private readonly Rotator3Property property;

        /// <summary>
        /// Holds the rotator for the next swap, and afterwards the one it replaced.
        /// </summary>
        private Rotator3 value;

        public ModifyRotator3PropertyCommand(Rotator3Property property, Rotator3 value)
            : base("Modify Rotator3 property")
        {
            if (ReferenceEquals(property, null))
            {
                throw new ArgumentNullException("property");
            }

            this.property = property;
            // The command keeps what Clone() returns, not the caller's reference.
            this.value = value.Clone();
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

        private void SwapValues()
        {
            // The property's value is cloned before being replaced, and the stored instance is
            // then assigned directly, so the property ends up holding the command's former
            // instance.
            var previousValue = this.property.Value.Clone();
            this.property.Value = this.value;
            this.value = previousValue;
        }
    }
}
