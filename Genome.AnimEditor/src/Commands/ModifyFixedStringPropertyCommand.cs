/*
 * Sets a FixedStringProperty's value undoably by exchanging it with a FixedString held in the
 * command, so Do, Undo and Redo each run one swap before calling the base method.
 */
using System;
using BelraLor;
using Genome.DataModel.Property;
using UiLibrary.Commands;

namespace Genome.AnimEditor.Commands
{
    internal class ModifyFixedStringPropertyCommand : Command
    {
        private readonly FixedStringProperty property;
        private FixedString value;

        public ModifyFixedStringPropertyCommand(FixedStringProperty property, FixedString value)
            : base("Modify FixedString property")
        {
            if (property == null)
            {
                throw new ArgumentNullException("property");
            }

            this.property = property;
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
        /// The held field alternates between the value to apply and the value to restore: after Do
        /// it holds the earlier value, after Undo the requested one again.
        /// </summary>
        private void SwapValues()
        {
            var tmp = this.property.Value;
            this.property.Value = this.value;
            this.value = tmp;
        }
    }
}
