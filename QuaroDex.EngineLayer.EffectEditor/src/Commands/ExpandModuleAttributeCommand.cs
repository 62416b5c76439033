using System;
using QuaroDex.DataLayer.Module;
using UiLibrary.Commands;

namespace QuaroDex.EngineLayer.EffectEditor.Commands
{
    /// <summary>
    ///     Command to expand module attribute.
    /// </summary>
    internal class ExpandModuleAttributeCommand : InsignificantCommand
    {
        /// <summary>
        ///     Module attribute.
        /// </summary>
        private readonly ModuleAttribute moduleAttribute;

        /// <summary>
        ///     Constructor of expand module attribute command.
        /// </summary>
        /// <param name="moduleAttribute">ModuleAttribute, that should be expanded.</param>
        /// <exception cref="System.ArgumentNullException">ModuleAttribute can't be null.</exception>
        public ExpandModuleAttributeCommand(ModuleAttribute moduleAttribute)
            : base("Expand module attribute")
        {
            if (moduleAttribute == null)
            {
                throw new ArgumentNullException("moduleAttribute", "Module attribute can't be equal to null");
            }

            this.moduleAttribute = moduleAttribute;
        }

        /// <summary>
        ///     Performs operation.
        /// </summary>
        public override void Do()
        {
            // Undo always collapses the attribute, even if it was expanded before Do.
            this.moduleAttribute.IsCollapsed = false;
            base.Do();
        }

        /// <summary>
        ///     Undo operation.
        /// </summary>
        public override void Undo()
        {
            this.moduleAttribute.IsCollapsed = true;
            base.Undo();
        }

        /// <summary>
        ///     Redo operation.
        /// </summary>
        public override void Redo()
        {
            this.moduleAttribute.IsCollapsed = false;
            base.Redo();
        }
    }
}
