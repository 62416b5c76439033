/*
 * Undoable command that sets a curve blend option property by swapping the stored value with the
 * property's current one. A null property is rejected in the constructor.
 */
using System;
using Genome.DataModel;
using UiLibrary.Commands;

namespace Genome.AnimEditor.Controls.DetailsPanel.PropertyEditors
{
    internal class ModifyCurveBlendOptionPropertyCommand : Command
    {
        private readonly Genome.DataModel.Property.CurveBlendOptionProperty property;
        private CurveBlendOption value;

        public ModifyCurveBlendOptionPropertyCommand(Genome.DataModel.Property.CurveBlendOptionProperty property, CurveBlendOption value)
            : base(@"Modify Curve Blend Option property")
        {
            if (property == null)
            {
                throw new ArgumentNullException(@"property");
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
        /// Do, Undo and Redo each perform the same swap. With property value A and command value B,
        /// Do leaves the property at B and stores A, Undo restores A and stores B, and Redo sets B
        /// again.
        /// </summary>
        private void SwapValues()
        {
            var value = property.Value;
            property.Value = this.value;
            this.value = value;
        }

    }
}
