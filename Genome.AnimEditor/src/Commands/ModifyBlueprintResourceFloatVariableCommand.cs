/*
 * Sets a float blueprint variable to a new value as an undoable step. Do, Undo and Redo each run
 * the same swap between the stored value and the variable's current one.
 */
using System;
using DortaLor;
using UiLibrary.Commands;

namespace Genome.AnimEditor.Commands
{
    class ModifyBlueprintResourceFloatVariableCommand : Command
    {
        private readonly AnimationBlueprintFloatVariable variable;

        /// <summary>
        /// Holds the value to write next, and after a swap holds the value the variable had just
        /// before.
        /// </summary>
        private float value;

        public ModifyBlueprintResourceFloatVariableCommand(AnimationBlueprintFloatVariable variable, float value)
            : base("Modify Float variable")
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
        /// Example: with the variable at 1.0 and the command built with 2.5, Do writes 2.5 and
        /// keeps 1.0, Undo writes 1.0 and keeps 2.5, and Redo writes 2.5 again.
        /// </summary>
        private void SwapValues()
        {
            var previousValue = this.variable.Value;
            this.variable.Value = this.value;
            this.value = previousValue;
        }
    }
}
