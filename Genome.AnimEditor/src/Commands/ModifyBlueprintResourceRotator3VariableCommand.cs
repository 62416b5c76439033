/*
 * Sets a Rotator3 blueprint variable to a new value as an undoable step. One swap routine handles
 * Do, Undo and Redo, and values pass through Clone() on the way in and when read from the
 * variable.
 */
using System;
using BelraLor;
using DortaLor;
using UiLibrary.Commands;

namespace Genome.AnimEditor.Commands
{
    class ModifyBlueprintResourceRotator3VariableCommand : Command
    {
        private readonly AnimationBlueprintRotator3Variable variable;

        /// <summary>
        /// Holds the rotator to write on the next swap, and after it the one that was replaced.
        /// </summary>
        private Rotator3 value;

        public ModifyBlueprintResourceRotator3VariableCommand(AnimationBlueprintRotator3Variable variable, Rotator3 value)
            : base("Modify Rotator3 variable")
        {
            if (ReferenceEquals(variable, null))
            {
                throw new ArgumentNullException("variable");
            }

            this.variable = variable;
            // The command keeps what Clone() returns, not the reference the caller passed in.
            this.value = value.Clone();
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

        private void SwapValues()
        {
            // The current value is cloned before it is replaced, and the stored instance is then
            // assigned directly. After the swap the variable holds the instance the command had
            // kept, and the command keeps the clone.
            var previousValue = this.variable.Value.Clone();
            this.variable.Value = this.value;
            this.value = previousValue;
        }
    }
}
