/*
 * Collapses one module as an insignificant command. Do and Redo set IsCollapsed to true, Undo sets
 * it to false, and each does so before the base call.
 */
using System;
using QuaroDex.DataLayer.Module;
using UiLibrary.Commands;

namespace QuaroDex.EngineLayer.EffectEditor.Commands
{
    public class CollapseModuleCommand : InsignificantCommand
    {
        public CollapseModuleCommand(Module module) : base("Collapse module")
        {
            if (module == null)
            {
                throw new ArgumentNullException("module", "Module can't be equal to null");
            }

            this.module = module;
        }

        public override void Do()
        {
            module.IsCollapsed = true;

            base.Do();
        }

        public override void Undo()
        {
            // The flag is set to false whatever it was before Do ran.
            module.IsCollapsed = false;

            base.Undo();
        }

        public override void Redo()
        {
            module.IsCollapsed = true;

            base.Redo();
        }

        private readonly Module module;
    }
}
