/*
 * Sets a BoneProperty's bone name undoably by swapping it with a name held in the command; Do,
 * Undo and Redo each perform the same swap and then call the base method.
 */
using System;
using Genome.DataModel.Property;
using UiLibrary.Commands;

namespace Genome.AnimEditor.Commands
{
    internal class ModifyBonePropertyCommand : Command
    {
        private readonly BoneProperty property;

        private string boneName;

        public ModifyBonePropertyCommand(BoneProperty property, string boneName)
            : base("Modify Bone property")
        {
            if (property == null)
            {
                throw new ArgumentNullException("property");
            }

            this.property = property;
            this.boneName = boneName;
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
        /// Example: property "Hip", field "Spine"; Do leaves property "Spine" and field "Hip", and
        /// Undo swaps them back.
        /// </summary>
        private void SwapValues()
        {
            var tmp = this.property.Value;
            this.property.Value = this.boneName;
            this.boneName = tmp;
        }
    }
}
