/*
 * Clears a reference's IsSelected flag as an InsignificantCommand; Undo sets it back to true and
 * Redo clears it again.
 */
using System;
using Genome.DataModel.FindReferences;
using UiLibrary.Commands;

namespace Genome.AnimEditor.Commands
{
    internal sealed class DeselectReferenceCommand : InsignificantCommand
    {
        private readonly Reference reference;

        public DeselectReferenceCommand(Reference reference)
            : base("Deselect reference")
        {
            if (reference == null)
            {
                throw new ArgumentNullException("reference");
            }

            this.reference = reference;
        }

        public override void Do()
        {
            base.Do();
            this.reference.IsSelected = false;
        }

        public override void Undo()
        {
            // True is written whatever the selection was before Do, since no earlier value is
            // kept.
            this.reference.IsSelected = true;
            base.Undo();
        }

        public override void Redo()
        {
            base.Redo();
            this.reference.IsSelected = false;
        }
    }
}
