using System;
using QuaroDex.DataLayer.Module;
using UiLibrary.Commands;

namespace QuaroDex.EngineLayer.EffectEditor.Commands
{
    /// <summary>
    ///     Command to deselect module attribute.
    /// </summary>
    internal class DeselectModuleAttributeCommand : InsignificantCommand
    {
        /// <summary>
        ///     Target module attribute.
        /// </summary>
        private readonly ModuleAttribute moduleAttribute;

        /// <summary>
        ///     Constructor of deselect module attribute command.
        /// </summary>
        /// <param name="moduleAttribute">Module attribute to deselect.</param>
        /// <exception cref="System.ArgumentNullException">ModuleAttribute shouldn't be null.</exception>
        public DeselectModuleAttributeCommand(ModuleAttribute moduleAttribute)
            : base("Deselect module attribute")
        {
            if (moduleAttribute == null)
            {
                throw new ArgumentNullException("moduleAttribute");
            }

            this.moduleAttribute = moduleAttribute;
        }

        /// <summary>
        ///     Performs operation.
        /// </summary>
        public override void Do()
        {
            // Undo always sets the attribute to selected, whatever its state was before Do.
            this.moduleAttribute.IsSelected = false;
            base.Do();
        }

        /// <summary>
        ///     Undo operation.
        /// </summary>
        public override void Undo()
        {
            this.moduleAttribute.IsSelected = true;
            base.Undo();
        }

        /// <summary>
        ///     Performs command again.
        /// </summary>
        public override void Redo()
        {
            this.moduleAttribute.IsSelected = false;
            base.Redo();
        }
    }
}
