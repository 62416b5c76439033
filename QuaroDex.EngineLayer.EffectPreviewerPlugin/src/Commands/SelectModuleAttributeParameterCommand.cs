/*
 * Sets the IsSelected flag of a module attribute parameter as an undoable step: Do and Redo set it
 * to true, Undo sets it to false, and each then calls the matching base method.
 */
using System;
using UiLibrary.Commands;
using DortaLor;

namespace QuaroDex.EngineLayer.EffectPreviewerPlugin.Commands
{
    /// <summary>
    /// Effect module attribute parameter selecting command
    /// </summary>
    internal class SelectModuleAttributeParameterCommand : InsignificantCommand
    {
        #region Fields

        /// <summary>
        /// Parameter whose selection flag is changed; the constructor rejects null, so it is never
        /// null here.
        /// </summary>
        private readonly ModuleAttributeParameter parameter;

        #endregion

        #region Constructors

        public SelectModuleAttributeParameterCommand(ModuleAttributeParameter parameter)
            : base("Select effect parameter")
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
            parameter.IsSelected = true;
            base.Do();
        }

        public override void Undo()
        {
            // False is written rather than the flag's value before Do, so undoing always leaves
            // the parameter deselected.
            parameter.IsSelected = false;
            base.Undo();
        }

        public override void Redo()
        {
            parameter.IsSelected = true;
            base.Redo();
        }

        #endregion
    }
}
