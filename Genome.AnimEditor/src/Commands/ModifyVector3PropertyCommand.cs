using System;
using Genome.DataModel.Property;
using BelraLor;
using UiLibrary.Commands;

namespace Genome.AnimEditor.Commands
{
    /// <summary>
    /// The vector is cloned on entry so later changes to the caller's instance do not alter what
    /// the command applies.
    /// </summary>
    class ModifyVector3PropertyCommand : Command
    {
        private readonly Vector3Property property;

        private Vector3 value;

        public ModifyVector3PropertyCommand(Vector3Property property, Vector3 value)
            : base("Modify Vector3 property")
        {
            if (ReferenceEquals(property, null))
            {
                throw new ArgumentNullException("property");
            }

            this.property = property;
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
            // Cloning the current value keeps the stored undo copy separate from the instance the
            // property holds.
            var previousValue = this.property.Value.Clone();
            this.property.Value = this.value;
            this.value = previousValue;
        }
    }
}
