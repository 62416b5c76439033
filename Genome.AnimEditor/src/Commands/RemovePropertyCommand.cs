/*
 * Removes a property from its owner's property container undoably, recording the property's list
 * index on Do and Redo so Undo can reinsert it at the same position.
 */
using System;
using BelraLor.Property;
using UiLibrary.Commands;

namespace Genome.AnimEditor.Commands
{
    internal class RemovePropertyCommand : Command
    {
        private readonly PropertyContainer propertyContainer;
        private readonly Property property;
        private int propertyIndex;

        public RemovePropertyCommand(Property property)
            : base("Remove property")
        {
            if (property == null)
            {
                throw new ArgumentNullException("property");
            }

            // The container is taken from the property's owner when the command is built, and
            // every later step acts on that stored container.
            this.propertyContainer = property.Owner.PropertyContainer;
            this.property = property;
        }

        public override void Do()
        {
            base.Do();

            this.propertyIndex = this.propertyContainer.Properties.IndexOf(this.property);
            this.propertyContainer.Properties.RemoveAt(this.propertyIndex);
        }

        public override void Undo()
        {
            this.propertyContainer.Properties.Insert(this.propertyIndex, this.property);
            base.Undo();
        }

        public override void Redo()
        {
            base.Redo();

            // The index is read again here instead of reusing the value from Do.
            this.propertyIndex = this.propertyContainer.Properties.IndexOf(this.property);
            this.propertyContainer.Properties.RemoveAt(this.propertyIndex);
        }
    }
}
