/*
 * Expands one property's category by clearing its IsCollapsed flag, and collapses it again on
 * Undo.
 */
using System;
using BelraLor.Property;
using UiLibrary.Commands;

namespace Genome.AnimEditor.Commands
{
    class ExpandPropertyCategoryCommand : InsignificantCommand
    {
        private readonly Property property;

        public ExpandPropertyCategoryCommand(Property property)
            : base("Expand property category")
        {
            if (ReferenceEquals(property, null))
            {
                throw new ArgumentNullException("property");
            }

            this.property = property;
        }

        /// <summary>
        /// Do and Redo call the base first and then clear the flag. Undo sets the flag before
        /// calling the base, so each step mirrors the other.
        /// </summary>
        public override void Do()
        {
            base.Do();
            this.property.IsCollapsed = false;
        }

        public override void Undo()
        {
            this.property.IsCollapsed = true;
            base.Undo();
        }

        public override void Redo()
        {
            base.Redo();
            this.property.IsCollapsed = false;
        }
    }
}
