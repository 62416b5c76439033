/*
 * Sets an AnimationBlueprintFixedStringVariable's Value from a FixedString held by the command,
 * swapping values so one exchange serves Do, Undo and Redo, each running before the base call.
 */
using System;
using BelraLor;
using DortaLor;
using UiLibrary.Commands;

namespace Genome.AnimEditor.Commands
{
    internal class ModifyBlueprintResourceFixedStringVariableCommand : Command
    {
        private readonly AnimationBlueprintFixedStringVariable variable;
        private FixedString value;

        public ModifyBlueprintResourceFixedStringVariableCommand(
            AnimationBlueprintFixedStringVariable variable, FixedString value)
            : base("Modify FixedString variable")
        {
            if (variable == null)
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
        /// The exchange goes through value.Value: the variable receives the held FixedString's
        /// inner Value and the variable's earlier value is written back into it.
        /// </summary>
        private void SwapValues()
        {
            var tmp = this.variable.Value;
            this.variable.Value = this.value.Value;
            this.value.Value = tmp;
        }
    }
}
