/*
 * Collapses a property category as an InsignificantCommand by setting the property's IsCollapsed
 * flag, with the base call made before the flag write on Do and Redo and after it on Undo.
 */
using System;
using BelraLor.Property;
using UiLibrary.Commands;

namespace Genome.AnimEditor.Commands
{
    internal class CollapsePropertyCategoryCommand : InsignificantCommand
    {
        private readonly Property property;

        public CollapsePropertyCategoryCommand(Property property)
            : base("Collapse property category")
        {
            if (property == null)
            {
                throw new ArgumentNullException("property");
            }

            this.property = property;
        }

        public override void Do()
        {
            base.Do();
            this.property.IsCollapsed = true;
        }

        public override void Undo()
        {
            // Expands unconditionally; the flag value from before Do is not kept.
            this.property.IsCollapsed = false;
            base.Undo();
        }

        public override void Redo()
        {
            base.Redo();
            this.property.IsCollapsed = true;
        }
    }
}
