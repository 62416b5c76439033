using System;
using System.Linq;
using QuaroDex.DataLayer.Module;
using UiLibrary.Commands;

namespace QuaroDex.EngineLayer.EffectEditor.Commands
{
    /// <summary>
    ///     Command to deselect module attribute parameter.
    /// </summary>
    internal class DeselectModuleAttributeParameterCommand : InsignificantCommand
    {
        /// <summary>
        ///     Module attribute parameter to deselect.
        /// </summary>
        private readonly ModuleAttributeParameter parameter;

        /// <summary>
        ///     Constructor of deselect module attribute parameter.
        /// </summary>
        /// <param name="parameter">Module attribute parameter to deselect.</param>
        /// <exception cref="System.ArgumentNullException">ModuleAttributeParameter shouldn't be null.</exception>
        public DeselectModuleAttributeParameterCommand(ModuleAttributeParameter parameter)
            : base("Deselect parameter of module attribute")
        {
            if (parameter == null)
            {
                throw new ArgumentNullException("parameter", "Module attribute parameter can't be equal to null");
            }

            this.parameter = parameter;
        }

        /// <summary>
        ///     Performs operation.
        /// </summary>
        public override void Do()
        {
            // Do, Undo and Redo all go through the same lookup, so each acts on the attribute's
            // stored parameter matched by name.
            this.SetParameterSelection(this.parameter, false);
            base.Do();
        }

        /// <summary>
        ///     Undo operation.
        /// </summary>
        public override void Undo()
        {
            this.SetParameterSelection(this.parameter, true);
            base.Undo();
        }

        /// <summary>
        ///     Redo operation.
        /// </summary>
        public override void Redo()
        {
            this.SetParameterSelection(this.parameter, false);
            base.Redo();
        }

        /// <summary>
        ///     Sets parameter selection value.
        /// </summary>
        /// <param name="parameter">Parameter instance.</param>
        /// <param name="value">Selection value.</param>
        private void SetParameterSelection(ModuleAttributeParameter parameter, bool value)
        {
            // The parameter is looked up by Name in its owning attribute's list, and that entry is
            // changed rather than the instance held by the command.
            ModuleAttributeParameter moduleParameter =
                parameter.ModuleAttribute.Parameters.FirstOrDefault(
                    p => p.Name == parameter.Name);

            // If no parameter with that name exists any more, nothing changes and the command
            // still counts as done.
            if (moduleParameter != null)
            {
                moduleParameter.IsSelected = value;
            }
        }
    }
}
