/*
 * Clears the IsSelected flag of a module attribute as an undoable step: Do and Redo set it to
 * false, Undo sets it to true, and each then calls the matching base method.
 */
using System;
using UiLibrary.Commands;
using DortaLor;

namespace QuaroDex.EngineLayer.EffectPreviewerPlugin.Commands
{
    /// <summary>
    /// Effect module attribute deselecting command
    /// </summary>
    internal class DeselectModuleAttributeCommand : InsignificantCommand
    {
        #region Fields

        /// <summary>
        /// Attribute whose selection flag is changed; the constructor rejects null, so it is never
        /// null here.
        /// </summary>
        private readonly ModuleAttribute attribute;

        #endregion

        #region Constructors

        public DeselectModuleAttributeCommand(ModuleAttribute attribute)
            : base("Deselect effect parameter")
        {
            if (attribute == null)
            {
                throw new ArgumentNullException("attribute",
                    "Module attribute can't be equal to null");
            }
            this.attribute = attribute;
        }

        #endregion

        #region Commands

        public override void Do()
        {
            attribute.IsSelected = false;
            base.Do();
        }

        public override void Undo()
        {
            // True is written rather than the flag's value before Do, so undoing always leaves the
            // attribute selected.
            attribute.IsSelected = true;
            base.Undo();
        }

        public override void Redo()
        {
            attribute.IsSelected = false;
            base.Redo();
        }

        #endregion
    }
}
