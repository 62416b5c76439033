/*
 * Insignificant command that marks a Variable as selected on Do and Redo and unselects it on Undo,
 * setting the flag before each base call. Undo writes false instead of restoring whatever
 * selection the variable had before Do.
 */
using System;
using Genome.DataModel.Variables;
using UiLibrary.Commands;

namespace Genome.AnimEditor.Commands
{
    internal class SelectVariableCommand : InsignificantCommand
    {
        private readonly Variable mVariable;

        public SelectVariableCommand(Variable variable) : base("Select variable")
        {
            if (variable == null)
                throw new ArgumentNullException(nameof(variable));

            mVariable = variable;
        }

        public override void Do()
        {
            mVariable.IsSelected = true;

            base.Do();
        }

        public override void Undo()
        {
            mVariable.IsSelected = false;

            base.Undo();
        }

        public override void Redo()
        {
            mVariable.IsSelected = true;

            base.Redo();
        }
    }

}
