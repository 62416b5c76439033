/*
 * Insignificant command that selects a find-references Reference. Do and Redo run the base method
 * first and then set IsSelected, and Undo clears IsSelected before running the base method. No
 * earlier selection state is kept, so Undo always leaves it false.
 */
using System;
using Genome.DataModel.FindReferences;
using UiLibrary.Commands;

namespace Genome.AnimEditor.Commands
{
    internal sealed class SelectReferenceCommand : InsignificantCommand
    {
        private readonly Reference mReference;

        public SelectReferenceCommand(Reference reference) : base("Select reference")
        {
            if (reference == null)
                throw new ArgumentNullException(nameof(reference));

            mReference = reference;
        }

        public override void Do()
        {
            base.Do();

            mReference.IsSelected = true;
        }

        public override void Undo()
        {
            mReference.IsSelected = false;
            base.Undo();
        }

        public override void Redo()
        {
            base.Redo();

            mReference.IsSelected = true;
        }
    }

}
