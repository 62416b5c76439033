/*
 * Insignificant command that selects a Property. Do and Redo call the base method first and then
 * set IsSelected to true, while Undo sets it to false before calling the base method. The earlier
 * selection state is not recorded.
 */
using System;
using BelraLor.Property;
using UiLibrary.Commands;

namespace Genome.AnimEditor.Commands
{
    internal class SelectPropertyCommand : InsignificantCommand
    {
        private readonly Property mProperty;

        public SelectPropertyCommand(Property property) : base("Select property")
        {
            if (property == null)
                throw new ArgumentNullException(nameof(property));

            mProperty = property;
        }

        public override void Do()
        {
            base.Do();

            mProperty.IsSelected = true;
        }

        public override void Undo()
        {
            mProperty.IsSelected = false;
            base.Undo();
        }

        public override void Redo()
        {
            base.Redo();

            mProperty.IsSelected = true;
        }
    }

}
