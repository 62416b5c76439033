/*
 * Writes a pasted float into a module attribute parameter's Value as an undoable step, titled for
 * pasting. The constructor captures the current Value; Do and Redo write the pasted value and Undo
 * writes the captured one back, each then calling the base method.
 */
using System;
using UiLibrary.Commands;
using DortaLor;

namespace QuaroDex.EngineLayer.EffectPreviewerPlugin.Commands
{
    /// <summary>
    /// Pasting effect module attribute parameter copied value command
    /// </summary>
    internal class PasteModuleAttributeParameterValueCommand : Command
    {
        #region Fields

        private readonly ModuleAttributeParameter parameter;
        private readonly float newValue;
        private readonly float oldValue;

        #endregion

        #region Constructors

        public PasteModuleAttributeParameterValueCommand(ModuleAttributeParameter parameter,
            float newValue)
            : base("Paste effect parameter value")
        {
            if (parameter == null)
            {
                throw new ArgumentNullException("parameter",
                    "Module attribute parameter can't be equal to null");
            }
            this.parameter = parameter;
            // Captured at construction, not at Do: if the value changes in between, Undo restores
            // this earlier figure. Example: Value 1 here and a pasted 4 give 4 after Do and 1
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
