/*
 * Sets a ShortNameReferenceProperty's value undoably by exchanging it with a ShortNameReference
 * held in the command, with the base call first on Do and Redo and last on Undo.
 */
using System;
using Genome.DataModel.Property;
using Genome.DataModel.ShortNames;
using UiLibrary.Commands;

namespace Genome.AnimEditor.Commands
{
    internal sealed class ModifyShortNameReferencePropertyCommand : Command
    {
        private readonly ShortNameReferenceProperty property;
        private ShortNameReference value;

        public ModifyShortNameReferencePropertyCommand(ShortNameReferenceProperty property, ShortNameReference value)
            : base("Modify Short Name Reference property")
        {
            if (property == null)
            {
                throw new ArgumentNullException("property");
            }

            // A null replacement is refused at construction.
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

        private void SwapValues()
        {
            // The property's current value is kept as its Clone() result before being replaced,
            // and that result is what the next swap puts back.
            var tmp = this.property.Value.Clone();
            this.property.Value = this.value;
            this.value = tmp;
        }
    }
}
