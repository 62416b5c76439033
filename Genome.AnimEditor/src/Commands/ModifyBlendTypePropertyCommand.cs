/*
 * Changes a blend type property to a new value as an undoable step. One private swap serves Do,
 * Undo and Redo alike, and the base call follows each swap.
 */
using System;
using Genome.DataModel;
using Genome.DataModel.Property;
using UiLibrary.Commands;

namespace Genome.AnimEditor.Commands
{
    class ModifyBlendTypePropertyCommand : Command
    {
        private readonly BlendTypeProperty property;

        /// <summary>
        /// Holds the value the next swap will write, and after every swap it holds the value that
        /// was just replaced.
        /// </summary>
        private BlendType value;

        public ModifyBlendTypePropertyCommand(BlendTypeProperty property, BlendType value)
            : base("Modify Blend Type property")
        {
            if (ReferenceEquals(property, null))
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
        /// Exchanges the stored value with the property's current one. With the property at A and B
        /// stored, Do leaves the property at B with A stored, Undo restores A, and Redo gives B
        /// again.
        /// </summary>
        private void SwapValues()
        {
            var previousValue = this.property.Value;
            this.property.Value = this.value;
            this.value = previousValue;
        }
    }
}
