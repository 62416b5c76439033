using System;
using QuaroDex.DataLayer.Module;
using UiLibrary.Commands;

namespace QuaroDex.EngineLayer.EffectEditor.Commands
{
    /// <summary>
    ///     Command to expand module.
    /// </summary>
    internal class ExpandModuleCommand : InsignificantCommand
    {
        /// <summary>
        ///     Module.
        /// </summary>
        private readonly Module module;

        /// <summary>
        ///     Constructor of expand module command.
        /// </summary>
        /// <param name="module">Module, that should be expanded.</param>
        /// <exception cref="System.ArgumentNullException">Module can't be null.</exception>
        public ExpandModuleCommand(Module module)
            : base("Expand module")
        {
            if (module == null)
            {
                throw new ArgumentNullException("module", "Module can't be equal to null");
            }

            this.module = module;
        }

        /// <summary>
        ///     Performs operation.
        /// </summary>
        public override void Do()
        {
            // Undo always collapses the module, whatever its state was before Do.
            this.module.IsCollapsed = false;
            base.Do();
        }

        /// <summary>
        ///     Undo operation.
        /// </summary>
        public override void Undo()
        {
            this.module.IsCollapsed = true;
            base.Undo();
        }

        /// <summary>
        ///     Redo operation.
        /// </summary>
        public override void Redo()
        {
            this.module.IsCollapsed = false;
            base.Redo();
        }
    }
}
