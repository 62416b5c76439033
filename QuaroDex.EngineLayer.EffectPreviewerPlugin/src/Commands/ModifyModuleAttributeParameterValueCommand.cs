/*
 * Changes a module attribute parameter's float Value as an undoable step. The constructor captures
 * the current Value as the old value; Do and Redo write the new value and Undo writes the old one
 * back, each then calling the base method.
 */
using System;
using UiLibrary.Commands;
using DortaLor;

namespace QuaroDex.EngineLayer.EffectPreviewerPlugin.Commands
{
    /// <summary>
    /// Effect module attribute parameter value modifying command
    /// </summary>
    internal class ModifyModuleAttributeParameterValueCommand : Command
    {
        #region Fields

        private readonly ModuleAttributeParameter parameter;
        private readonly float newValue;
        private readonly float oldValue;

        #endregion

        #region Constructors

        public ModifyModuleAttributeParameterValueCommand(ModuleAttributeParameter parameter,
            float newValue)
            : base("Modify effect parameter")
        {
            if (parameter == null)
            {
                throw new ArgumentNullException("parameter",
                    "Module attribute parameter can't be equal to null");
            }
            this.parameter = parameter;
            // Captured at construction, not at Do: if the value changes in between, Undo restores
            // this earlier figure. Example: Value 0.5 here and newValue 2 give 2 after Do and 0.5
            // after Undo.
            oldValue = parameter.Value;
            this.newValue = newValue;
        }

        #endregion
        
        #region Commands

        public override void Do()
        {
            parameter.Value = newValue;
            base.Do();
        }

        public override void Undo()
        {
            parameter.Value = oldValue;
            base.Undo();
        }

        public override void Redo()
        {
            parameter.Value = newValue;
            base.Redo();
        }

        #endregion
    }
}
