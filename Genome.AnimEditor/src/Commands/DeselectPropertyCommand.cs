/*
 * Clears one property's IsSelected flag as an undoable step, and sets it back to true on Undo.
 */
using System;
using BelraLor.Property;
using UiLibrary.Commands;

namespace Genome.AnimEditor.Commands
{
    class DeselectPropertyCommand : InsignificantCommand
    {
        private readonly Property property;

        public DeselectPropertyCommand(Property property)
            : base("Deselect property")
        {
            if (ReferenceEquals(property, null))
            {
                throw new ArgumentNullException("property");
            }

            this.property = property;
        }

        /// <summary>
        /// The base call comes before the flag change here, while Undo changes the flag first and
        /// then calls the base.
        /// </summary>
        public override void Do()
        {
            base.Do();
            this.property.IsSelected = false;
        }

        public override void Undo()
        {
            this.property.IsSelected = true;
            base.Undo();
        }

        public override void Redo()
        {
            base.Do();
            this.property.IsSelected = false;
        }
    }
}
