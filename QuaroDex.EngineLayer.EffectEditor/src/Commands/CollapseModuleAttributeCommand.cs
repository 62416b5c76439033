/*
 * Collapses one module attribute as an insignificant command. Do and Redo set IsCollapsed to true,
 * Undo sets it to false, and each does so before calling the base.
 */
using System;
using QuaroDex.DataLayer.Module;
using UiLibrary.Commands;

namespace QuaroDex.EngineLayer.EffectEditor.Commands
{
    class CollapseModuleAttributeCommand : InsignificantCommand
    {
        public CollapseModuleAttributeCommand(ModuleAttribute moduleAttribute) : base("Collapse module attribute")
        {
            if (moduleAttribute == null)
            {
                throw new ArgumentNullException("moduleAttribute", "Module attribute can't be equal to null");
            }

            this.moduleAttribute = moduleAttribute;
        }

        public override void Do()
        {
            moduleAttribute.IsCollapsed = true;

            base.Do();
        }

        public override void Undo()
        {
            // Undo sets the flag to false whatever it was before Do ran, rather than restoring the
            // earlier value.
            moduleAttribute.IsCollapsed = false;

            base.Undo();
        }

        public override void Redo()
        {
            moduleAttribute.IsCollapsed = true;

            base.Redo();
        }

        private readonly ModuleAttribute moduleAttribute;
    }
}
