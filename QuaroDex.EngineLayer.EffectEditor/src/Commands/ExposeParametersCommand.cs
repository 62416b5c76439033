using System;
using System.Linq;
using QuaroDex.DataLayer.Module;
using UiLibrary.Commands;

namespace QuaroDex.EngineLayer.EffectEditor.Commands
{
    /// <summary>
    ///     Command to expose parameters of the attribute.
    /// </summary>
    internal class ExposeParametersCommand : Command
    {
        /// <summary>
        ///     Module attribute.
        /// </summary>
        private readonly ModuleAttribute moduleAttribute;

        /// <summary>
        ///     Attribute parameter instance.
        /// </summary>
        private readonly ModuleAttributeParameter attributeParameter;

        /// <summary>
        ///     Expose module parameters value.
        /// </summary>
        private bool value;

        /// <summary>
        ///     Constructor of expose parameters command.
        /// </summary>
        /// <param name="moduleAttribute">ModuleAttribute to expose.</param>
        /// <param name="parameter">ModuleAttributeParameter to expose.</param>
        /// <param name="value">Expose value.</param>
        /// <exception cref="System.ArgumentNullException">Module attribute and parameter can't be null in the same time.</exception>
        public ExposeParametersCommand(ModuleAttribute moduleAttribute, ModuleAttributeParameter parameter, bool value)
            : base("Switch exposing parameters")
        {
            // One of the two must be given; when both are, the attribute wins and the parameter is
            // ignored.
            if (moduleAttribute == null && parameter == null)
            {
                throw new ArgumentNullException();
            }

            this.moduleAttribute = moduleAttribute;
            this.attributeParameter = parameter;
            // Holds the value to apply next; after each swap it holds the value that was replaced,
            // which is the value to apply on the following Undo or Redo.
            this.value = value;
        }

        /// <summary>
        ///     Performs command.
        /// </summary>
        public override void Do()
        {
            // Do, Undo and Redo all swap, so they must alternate strictly, or the stored and
            // applied values drift.
            this.SwapExposeParametersValue();
            base.Do();
        }

        /// <summary>
        ///     Undo command.
        /// </summary>
        public override void Undo()
        {
            this.SwapExposeParametersValue();
            base.Undo();
        }

        /// <summary>
        ///     Redo command.
        /// </summary>
        public override void Redo()
        {
            this.SwapExposeParametersValue();
            base.Redo();
        }

        /// <summary>
        ///     Switches expose parameters value.
        /// </summary>
        private void SwapExposeParametersValue()
        {
            bool newValue = this.value;

            if (this.moduleAttribute != null)
            {
                // Example: stored true, attribute false; after the swap the attribute is true and
                // the stored value is false, ready for Undo.
                this.value = this.moduleAttribute.IsExposed;
                this.moduleAttribute.IsExposed = newValue;
            }
            else
            {
                // The parameter is matched by Name in its owning attribute's list, and that entry
                // is the one changed.
                ModuleAttributeParameter targetValue =
                    this.attributeParameter.ModuleAttribute.Parameters.FirstOrDefault(
                        p => p.Name == this.attributeParameter.Name);

                // If no parameter matches, the stored value stays the same and the command changes
                // nothing.
                if (targetValue != null)
                {
                    this.value = targetValue.IsExposed;
                    targetValue.IsExposed = newValue;
                }
            }
        }
    }
}
