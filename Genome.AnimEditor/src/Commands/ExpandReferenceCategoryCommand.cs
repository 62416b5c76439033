/*
 * Expands one graph reference in the references view by setting IsExpanded to true on Do and Redo
 * and false on Undo, with the base call before the flag write on Do and Redo and after it on Undo.
 */
using System;
using Genome.DataModel.FindReferences;
using UiLibrary.Commands;

namespace Genome.AnimEditor.Commands
{
    internal sealed class ExpandReferenceCategoryCommand : InsignificantCommand
    {
        private readonly GraphReference graphReference;

        public ExpandReferenceCategoryCommand(GraphReference graphReference)
            : base("Expand reference category")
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
            this.graphReference.IsExpanded = true;
        }

        public override void Undo()
        {
            // Sets false outright; the state from before Do is not stored.
            this.graphReference.IsExpanded = false;
            base.Undo();
        }

        public override void Redo()
        {
            base.Redo();
            this.graphReference.IsExpanded = true;
        }
    }
}
