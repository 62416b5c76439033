/*
 * Undoable rename of a Variable. The field mNewName holds whichever name is not currently applied.
 * Each Do, Undo or Redo swaps that field with the variable's name, so the same step serves all
 * three.
 */
using System;
using Genome.DataModel.Variables;
using UiLibrary.Commands;

namespace Genome.AnimEditor.Commands
{
    internal class RenameVariableCommand : Command
    {
        private readonly Variable mVariable;

        private String mNewName;

        public RenameVariableCommand(Variable variable, string newName) : base($"Rename {variable.Name}")
        {
            if (variable == null)
                throw new ArgumentNullException(nameof(variable));

            if (newName == null)
                throw new ArgumentNullException(nameof(newName));

            mVariable = variable;

            mNewName = newName;
        }

        public override void Do()
        {
            RenameVariable();
            base.Do();
        }

        public override void Undo()
        {
            RenameVariable();
            base.Undo();
        }

        public override void Redo()
        {
            RenameVariable();
            base.Redo();
        }

        private void RenameVariable()
        {
            // Example: variable Speed with new name Velocity; Do leaves the variable named
            // Velocity and stores Speed, and Undo swaps them back.
            var previousName = mVariable.Name;
            mVariable.Name = mNewName;
            mNewName = previousName;
        }
    }

}
