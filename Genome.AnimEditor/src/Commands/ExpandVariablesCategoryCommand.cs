/*
 * Expands a variable container by clearing its IsCollapsed flag on Do and Redo, and sets it again
 * on Undo, calling the base command after each change.
 */
using System;
using Genome.DataModel.Variables;
using UiLibrary.Commands;

namespace Genome.AnimEditor.Commands
{
    class ExpandVariablesCategoryCommand : InsignificantCommand
    {
        private readonly VariableContainer variableContainer;

        public ExpandVariablesCategoryCommand(VariableContainer variableContainer)
            : base("Expand variables category")
        {
            if (ReferenceEquals(variableContainer, null))
            {
                throw new ArgumentNullException("variableContainer");
            }

            this.variableContainer = variableContainer;
        }

        public override void Do()
        {
            this.variableContainer.IsCollapsed = false;
            base.Do();
        }

        /// <summary>
        /// Undo writes true unconditionally, so undoing after Do leaves the container collapsed
        /// even if it was already expanded beforehand.
        /// </summary>
        public override void Undo()
        {
            this.variableContainer.IsCollapsed = true;
            base.Undo();
        }

        public override void Redo()
        {
            this.variableContainer.IsCollapsed = false;
            base.Redo();
        }
    }
}
