/*
 * Changes a module attribute's float Value as an undoable step. The constructor captures the
 * current Value as the old value; Do and Redo write the new value and Undo writes the old one
 * back, each then calling the base method.
 */
using System;
using UiLibrary.Commands;
using DortaLor;

namespace QuaroDex.EngineLayer.EffectPreviewerPlugin.Commands
{
    /// <summary>
    /// Effect module attribute value modifying command
    /// </summary>
    internal class ModifyModuleAttributeValueCommand : Command
    {
        #region Fields

        private readonly ModuleAttribute attribute;
        private readonly float newValue;
        private readonly float oldValue;

        #endregion

        #region Constructors

        public ModifyModuleAttributeValueCommand(ModuleAttribute attribute, float newValue)
            : base("Modify effect parameter")
        {
            if (attribute == null)
            {
                throw new ArgumentNullException("attribute",
                    "Module attribute can't be equal to null");
            }
            this.attribute = attribute;
            // Captured at construction, not at Do: if the value changes in between, Undo restores
            // this earlier figure. Example: Value 0.5 here and newValue 2 give 2 after Do and 0.5
            // after Undo.
            oldValue = attribute.Value;
            this.newValue = newValue;
        }

        #endregion
        
        #region Commands

        public override void Do()
        {
            attribute.Value = newValue;
            base.Do();
        }

        public override void Undo()
        {
            attribute.Value = oldValue;
            base.Undo();
        }

        public override void Redo()
        {
            attribute.Value = newValue;
            base.Redo();
        }

        #endregion
    }
}
