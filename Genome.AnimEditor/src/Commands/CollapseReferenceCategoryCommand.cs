/*
 * Collapses one graph reference in the references view by clearing its IsExpanded flag; Undo sets
 * the flag back to true and Redo clears it again. The base method runs first on Do and Redo and
 * last on Undo.
 */
using System;
using Genome.DataModel.FindReferences;
using UiLibrary.Commands;

namespace Genome.AnimEditor.Commands
{
    internal sealed class CollapseReferenceCategoryCommand : InsignificantCommand
    {
        private readonly GraphReference graphReference;

        public CollapseReferenceCategoryCommand(GraphReference graphReference)
            : base("Collapse reference category")
        {
            if (graphReference == null)
            {
                throw new ArgumentNullException("graphReference");
            }

            this.graphReference = graphReference;
        }

        public override void Do()
        {
            base.Do();
            this.graphReference.IsExpanded = false;
        }

        public override void Undo()
        {
            // True is written without checking the value from before Do.
            this.graphReference.IsExpanded = true;
            base.Undo();
        }

        public override void Redo()
        {
            base.Redo();
            this.graphReference.IsExpanded = false;
        }
    }
}
