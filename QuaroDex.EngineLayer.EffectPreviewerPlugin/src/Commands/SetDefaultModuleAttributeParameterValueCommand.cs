/*
 * Resets a module attribute parameter to the DefaultValue of its Parent as an undoable step. The
 * current Value is saved at construction for Undo; Do and Redo each read Parent.DefaultValue anew,
 * so a default that changes between them is picked up by Redo.
 */
using System;
using UiLibrary.Commands;
using DortaLor;

namespace QuaroDex.EngineLayer.EffectPreviewerPlugin.Commands
{
    /// <summary>
    /// Setting default effect module attribute parameter value command
    /// </summary>
    internal class SetDefaultModuleAttributeParameterValueCommand : Command
    {
        #region Fields

        private readonly ModuleAttributeParameter parameter;
        private readonly float oldValue;

        #endregion

        #region Constructors

        public SetDefaultModuleAttributeParameterValueCommand(ModuleAttributeParameter parameter)
            : base("Set default value of effect parameter")
        {
            if (parameter == null)
            {
                throw new ArgumentNullException("parameter",
                    "Module attribute parameter can't be equal to null");
            }
            this.parameter = parameter;
            // Saved once here; every Undo writes this same figure back, even if the value changed
            // between construction and Do.
            oldValue = parameter.Value;
        }

        #endregion
        
        #region Commands

        public override void Do()
        {
            parameter.Value = parameter.Parent.DefaultValue;
            base.Do();
        }

        public override void Undo()
        {
            parameter.Value = oldValue;
            base.Undo();
        }

        public override void Redo()
        {
            parameter.Value = parameter.Parent.DefaultValue;
            base.Redo();
        }

        #endregion
    }
}
