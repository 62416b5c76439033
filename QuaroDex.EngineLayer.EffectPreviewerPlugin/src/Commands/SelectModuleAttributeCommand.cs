/*
 * Sets the IsSelected flag of a module attribute as an undoable step: Do and Redo set it to true,
 * Undo sets it to false, and each then calls the matching base method.
 */
using System;
using UiLibrary.Commands;
using DortaLor;

namespace QuaroDex.EngineLayer.EffectPreviewerPlugin.Commands
{
    /// <summary>
    /// Effect module attribute selecting command
    /// </summary>
    internal class SelectModuleAttributeCommand : InsignificantCommand
    {
        #region Fields

        /// <summary>
        /// Attribute whose selection flag is changed; the constructor rejects null, so it is never
        /// null here.
        /// </summary>
        private readonly ModuleAttribute attribute;

        #endregion

        #region Constructors

        public SelectModuleAttributeCommand(ModuleAttribute attribute)
            : base("Select effect parameter")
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
            attribute.IsSelected = true;
            base.Do();
        }

        public override void Undo()
        {
            // False is written rather than the flag's value before Do, so undoing always leaves
            // the attribute deselected.
            attribute.IsSelected = false;
            base.Undo();
        }

        public override void Redo()
        {
            attribute.IsSelected = true;
            base.Redo();
        }

        #endregion
    }
}
