/*
 * Sets a Vector3 blueprint variable to a new value as an undoable step. A single swap serves Do,
 * Undo and Redo, and Clone() is taken of the incoming value and of the variable's current value.
 */
using System;
using BelraLor;
using DortaLor;
using UiLibrary.Commands;

namespace Genome.AnimEditor.Commands
{
    class ModifyBlueprintResourceVector3VariableCommand : Command
    {
        private readonly AnimationBlueprintVector3Variable variable;

        /// <summary>
        /// Holds the vector the next swap writes, and afterwards the one that swap displaced.
        /// </summary>
        private Vector3 value;

        public ModifyBlueprintResourceVector3VariableCommand(AnimationBlueprintVector3Variable variable, Vector3 value)
            : base("Modify Vector3 variable")
        {
            if (ReferenceEquals(variable, null))
            {
                throw new ArgumentNullException("variable");
            }

            this.variable = variable;
            // The command keeps what Clone() returns rather than the reference the caller passed
            // in.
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
            // The variable's value is cloned before the stored instance is assigned to it, so
            // after the swap the variable holds the command's former instance and the command
            // holds the clone.
            var previousValue = this.variable.Value.Clone();
            this.variable.Value = this.value;
            this.value = previousValue;
        }
    }
}
