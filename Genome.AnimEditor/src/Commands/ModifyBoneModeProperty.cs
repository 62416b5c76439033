/*
 * Changes a bone mode property to a new value as an undoable step. Do, Undo and Redo share one
 * swap between the stored value and the property's current one.
 */
using System;
using Genome.DataModel;
using Genome.DataModel.Property.TransformModifyBone;
using UiLibrary.Commands;

namespace Genome.AnimEditor.Commands
{
    class ModifyBoneModeProperty : Command
    {
        private readonly BoneModeProperty property;

        /// <summary>
        /// Holds the mode to write on the next swap, and after the swap the mode it replaced.
        /// </summary>
        private BoneMode value;

        public ModifyBoneModeProperty(BoneModeProperty property, BoneMode value)
            : base("Modify Bone Mode property")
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
        /// Example: with the property at mode A and B stored, Do leaves B with A stored, Undo
        /// leaves A with B stored, and Redo leaves B.
        /// </summary>
        private void SwapValues()
        {
            var previousValue = this.property.Value;
            this.property.Value = this.value;
            this.value = previousValue;
        }
    }
}
