/*
 * Collapses a variable container's category as an InsignificantCommand by setting IsCollapsed true
 * on Do and Redo and false on Undo, each flag write coming before the base call.
 */
using System;
using Genome.DataModel.Variables;
using UiLibrary.Commands;

namespace Genome.AnimEditor.Commands
{
    internal class CollapseVariablesCategoryCommand : InsignificantCommand
    {
        private readonly VariableContainer variableContainer;

        public CollapseVariablesCategoryCommand(VariableContainer variableContainer)
            : base("Collapse variables category")
        {
            if (variableContainer == null)
            {
                throw new ArgumentNullException("variableContainer");
            }

            this.variableContainer = variableContainer;
        }

        public override void Do()
        {
            this.variableContainer.IsCollapsed = true;
            base.Do();
        }

        public override void Undo()
        {
            // The state before Do is not stored, so Undo leaves the container expanded whatever it
            // was before.
            this.variableContainer.IsCollapsed = false;
            base.Undo();
        }

        public override void Redo()
        {
            this.variableContainer.IsCollapsed = true;
            base.Redo();
        }
    }
}
