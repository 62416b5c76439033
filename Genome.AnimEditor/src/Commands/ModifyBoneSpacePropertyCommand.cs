/*
 * Changes a bone space property to a new value as an undoable step. Every Do, Undo and Redo runs
 * the same swap before calling the base.
 */
using System;
using Genome.DataModel;
using Genome.DataModel.Property.TransformModifyBone;
using UiLibrary.Commands;

namespace Genome.AnimEditor.Commands
{
    class ModifyBoneSpacePropertyCommand : Command
    {
        private readonly BoneSpaceProperty property;

        /// <summary>
        /// Holds the space to apply on the next swap, and after the swap the space it replaced.
        /// </summary>
        private BoneSpace value;

        public ModifyBoneSpacePropertyCommand(BoneSpaceProperty property, BoneSpace value)
            : base("Modify Bone Space property")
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
        /// Example: with the property at space A and B requested, Do applies B and keeps A, Undo
        /// applies A and keeps B, and Redo applies B once more.
        /// </summary>
        private void SwapValues()
        {
            var previousValue = this.property.Value;
            this.property.Value = this.value;
            this.value = previousValue;
        }
    }
}
