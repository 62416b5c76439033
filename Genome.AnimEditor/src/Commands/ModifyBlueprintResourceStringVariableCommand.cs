/*
 * Sets a string blueprint variable to a new value as an undoable step, swapping the stored string
 * with the variable's current one on each Do, Undo and Redo.
 */
using System;
using DortaLor;
using UiLibrary.Commands;

namespace Genome.AnimEditor.Commands
{
    class ModifyBlueprintResourceStringVariableCommand : Command
    {
        private readonly AnimationBlueprintStringVariable variable;

        /// <summary>
        /// The constructor does not check this value, so a null is stored and written like any
        /// other string.
        /// </summary>
        private string value;

        public ModifyBlueprintResourceStringVariableCommand(AnimationBlueprintStringVariable variable, string value)
            : base("Modify String variable")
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
        /// Example: with the variable at "x" and the command built with "y", Do writes "y" and
        /// keeps "x", Undo writes "x" back, and Redo writes "y" again.
        /// </summary>
        private void SwapValues()
        {
            var previousValue = this.variable.Value;
            this.variable.Value = this.value;
            this.value = previousValue;
        }
    }
}
