/*
 * Writes a pasted float into a module attribute's Value as an undoable step, titled for pasting.
 * The constructor captures the current Value; Do and Redo write the pasted value and Undo writes
 * the captured one back, each then calling the base method.
 */
using System;
using UiLibrary.Commands;
using DortaLor;

namespace QuaroDex.EngineLayer.EffectPreviewerPlugin.Commands
{
    /// <summary>
    /// Pasting effect module attribute copied value command
    /// </summary>
    internal class PasteModuleAttributeValueCommand : Command
    {
        #region Fields

        private readonly ModuleAttribute attribute;
        private readonly float newValue;
        private readonly float oldValue;

        #endregion

        #region Constructors

        public PasteModuleAttributeValueCommand(ModuleAttribute attribute, float newValue)
            : base("Paste effect parameter value")
        {
            if (attribute == null)
            {
                throw new ArgumentNullException("attribute",
                    "Module attribute can't be equal to null");
            }
            this.attribute = attribute;
            // Captured at construction, not at Do: if the value changes in between, Undo restores
            // this earlier figure. Example: Value 1 here and a pasted 4 give 4 after Do and 1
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
