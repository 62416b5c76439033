/*
 * Resets a module attribute to its own DefaultValue as an undoable step. The current Value is
 * saved at construction for Undo; Do and Redo each read DefaultValue anew, so a default that
 * changes between them is picked up by Redo.
 */
using System;
using UiLibrary.Commands;
using DortaLor;

namespace QuaroDex.EngineLayer.EffectPreviewerPlugin.Commands
{
    /// <summary>
    /// Setting default effect module attribute value command
    /// </summary>
    internal class SetDefaultModuleAttributeValueCommand : Command
    {
        #region Fields
        
        private readonly ModuleAttribute attribute;
        private readonly float oldValue;

        #endregion

        #region Constructors

        public SetDefaultModuleAttributeValueCommand(ModuleAttribute attribute)
            : base("Set default value of effect parameter")
        {
            if (attribute == null)
            {
                throw new ArgumentNullException("attribute",
                    "Module attribute can't be equal to null");
            }
            this.attribute = attribute;
            // Saved once here; every Undo writes this same figure back, even if the value changed
            // between construction and Do.
            oldValue = attribute.Value;
        }

        #endregion
        
        #region Commands

        public override void Do()
        {
            attribute.Value = attribute.DefaultValue;
            base.Do();
        }

        public override void Undo()
        {
            attribute.Value = oldValue;
            base.Undo();
        }

        public override void Redo()
        {
            attribute.Value = attribute.DefaultValue;
            base.Redo();
        }

        #endregion
    }
}
