using System;
using QuaroDex.DataLayer.Module;
using UiLibrary.Commands;

namespace QuaroDex.EngineLayer.EffectEditor.Commands
{
    /// <summary>
    ///     Deselect module command.
    /// </summary>
    internal class DeselectModuleCommand : InsignificantCommand
    {
        /// <summary>
        ///     Modlue instance.
        /// </summary>
        private readonly Module module;

        /// <summary>
        ///     Constructor of Deselect module command.
        /// </summary>
        /// <param name="module">Module instance.</param>
        /// <exception cref="System.ArgumentNullException">Module can't be null.</exception>
        public DeselectModuleCommand(Module module)
            : base("Deselect module")
        {
            if (module == null)
            {
                throw new ArgumentNullException("module");
            }

            this.module = module;
        }

        /// <summary>
        ///     Performs Deselect module command.
        /// </summary>
        public override void Do()
        {
            // Undo always sets the module to selected, since the prior state is not saved.
            this.module.IsSelected = false;
            base.Do();
        }

        /// <summary>
        ///     Reverts Deselect module command.
        /// </summary>
        public override void Undo()
        {
            this.module.IsSelected = true;
            base.Undo();
        }

        /// <summary>
        ///     Performs deselect module command again.
        /// </summary>
        public override void Redo()
        {
            this.module.IsSelected = false;
            base.Redo();
        }
    }
}
