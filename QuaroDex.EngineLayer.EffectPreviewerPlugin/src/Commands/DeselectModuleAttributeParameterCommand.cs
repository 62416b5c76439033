/*
 * Clears the IsSelected flag of a module attribute parameter as an undoable step: Do and Redo set
 * it to false, Undo sets it to true, and each then calls the matching base method.
 */
using System;
using UiLibrary.Commands;
using DortaLor;

namespace QuaroDex.EngineLayer.EffectPreviewerPlugin.Commands
{
    /// <summary>
    /// Effect module attribute parameter deselecting command
    /// </summary>
    internal class DeselectModuleAttributeParameterCommand : InsignificantCommand
    {
        #region Fields

        /// <summary>
        /// Parameter whose selection flag is changed; the constructor rejects null, so it is never
        /// null here.
        /// </summary>
        private readonly ModuleAttributeParameter parameter;

        #endregion

        #region Constructors

        public DeselectModuleAttributeParameterCommand(ModuleAttributeParameter parameter)
            : base("Deselect effect parameter")
        {
            if (parameter == null)
            {
                throw new ArgumentNullException("parameter",
                    "Module attribute parameter can't be equal to null");
            }
            this.parameter = parameter;
        }

        #endregion

        #region Commands

        public override void Do()
        {
            parameter.IsSelected = false;
            base.Do();
        }

        public override void Undo()
        {
            // True is written rather than the flag's value before Do, so undoing always leaves the
            // parameter selected.
            parameter.IsSelected = true;
            base.Undo();
        }

        public override void Redo()
        {
            parameter.IsSelected = false;
            base.Redo();
        }

        #endregion
    }
}
