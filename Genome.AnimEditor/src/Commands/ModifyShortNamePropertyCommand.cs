/*
 * Sets a ShortNameProperty's value undoably by exchanging it with a ShortName held in the command;
 * Do and Redo call the base method first and swap after, while Undo swaps first.
 */
using System;
using Genome.DataModel.Property;
using Genome.DataModel.ShortNames;
using UiLibrary.Commands;

namespace Genome.AnimEditor.Commands
{
    internal sealed class ModifyShortNamePropertyCommand : Command
    {
        private readonly ShortNameProperty property;
        private ShortName value;

        public ModifyShortNamePropertyCommand(ShortNameProperty property, ShortName value)
            : base("Modify Short Name property")
        {
            if (property == null)
            {
                throw new ArgumentNullException("property");
            }

            // Null is refused here, so the first swap writes a non-null ShortName into the
            // property.
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            this.property = property;
            this.value = value;
        }

        public override void Do()
        {
            base.Do();
            SwapValues();
        }

        public override void Undo()
        {
            SwapValues();
            base.Undo();
        }

        public override void Redo()
        {
            base.Redo();
            SwapValues();
        }

        /// <summary>
        /// After each swap the field holds the property's previous value, which the next swap
        /// restores.
        /// </summary>
        private void SwapValues()
        {
            var tmp = this.property.Value;
            this.property.Value = this.value;
            this.value = tmp;
        }
    }
}
