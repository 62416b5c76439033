/*
 * Sets a boolean blueprint variable to a new value as an undoable step, by swapping the stored
 * value with the variable's current one on every Do, Undo and Redo.
 */
using System;
using DortaLor;
using UiLibrary.Commands;

namespace Genome.AnimEditor.Commands
{
    class ModifyBlueprintResourceBooleanVariableCommand : Command
    {
        private readonly AnimationBlueprintBooleanVariable variable;

        /// <summary>
        /// Starts as the requested value and, after each swap, holds whatever the variable had
        /// before, so Do, Undo and Redo must be called in strict alternation.
        /// </summary>
        private bool value;

        public ModifyBlueprintResourceBooleanVariableCommand(AnimationBlueprintBooleanVariable variable, bool value)
            : base("Modify Boolean variable")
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
        /// Example: with the variable false and the command built with true, Do sets true and keeps
        /// false, Undo sets false and keeps true, and Redo sets true again.
        /// </summary>
        private void SwapValues()
        {
            var previousValue = this.variable.Value;
            this.variable.Value = this.value;
            this.value = previousValue;
        }
    }
}
