/*
 * Sets an integer blueprint variable to a new value as an undoable step. Do, Undo and Redo all run
 * one swap between the stored value and the variable's current one.
 */
using System;
using DortaLor;
using UiLibrary.Commands;

namespace Genome.AnimEditor.Commands
{
    class ModifyBlueprintResourceIntegerVariableCommand : Command
    {
        private readonly AnimationBlueprintIntegerVariable variable;

        /// <summary>
        /// Holds the value to write on the next swap, and afterwards holds the value that swap
        /// replaced.
        /// </summary>
        private int value;

        public ModifyBlueprintResourceIntegerVariableCommand(AnimationBlueprintIntegerVariable variable, int value)
            : base("Modify Integer variable")
        {
            if (ReferenceEquals(variable, null))
            {
                throw new ArgumentNullException("variable");
            }

            this.variable = variable;
            this.value = value;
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

        /// <summary>
        /// Example: with the variable at 3 and the command built with 7, Do gives 7 and keeps 3,
        /// Undo gives 3 and keeps 7, and Redo gives 7 again.
        /// </summary>
        private void SwapValues()
        {
            var previousValue = this.variable.Value;
            this.variable.Value = this.value;
            this.value = previousValue;
        }
    }
}
