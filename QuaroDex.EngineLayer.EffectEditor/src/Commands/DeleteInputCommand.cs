/*
 * Clears the input of a module attribute's property as an undoable command. The input is captured
 * in the constructor, so Undo restores the one present when the command was built. Do and Redo set
 * it to null.
 */
using System;
using QuaroDex.DataLayer;
using QuaroDex.DataLayer.Module;
using UiLibrary.Commands;

namespace QuaroDex.EngineLayer.EffectEditor.Commands
{
    internal class DeleteInputCommand : Command
    {
        public DeleteInputCommand(ModuleAttribute attribute) : base("Delete input")
        {
            if (attribute == null)
            {
                throw new ArgumentNullException("attribute");
            }

            this.attribute = attribute;

            input = attribute.Property.Input;
        }

        public override void Do()
        {
            attribute.Property.Input = null;

            base.Do();
        }

        public override void Undo()
        {
            attribute.Property.Input = input;

            base.Undo();
        }

        public override void Redo()
        {
            attribute.Property.Input = null;

            base.Redo();
        }

        private readonly Input input;
        private readonly ModuleAttribute attribute;
    }
}
