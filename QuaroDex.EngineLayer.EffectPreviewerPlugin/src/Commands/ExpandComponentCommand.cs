/*
 * Marks an effect component as expanded as an undoable step: Do and Redo set its IsCollapsed flag
 * to false, Undo sets it to true, and each then calls the matching base method.
 */
using System;
using UiLibrary.Commands;
using DortaLor;

namespace QuaroDex.EngineLayer.EffectPreviewerPlugin.Commands
{
    /// <summary>
    /// Effect component expanding command
    /// </summary>
    internal class ExpandComponentCommand : InsignificantCommand
    {
        #region Fields

        /// <summary>
        /// Component whose flag is changed; the constructor rejects null, so it is never null here.
        /// </summary>
        private readonly Component component;

        #endregion

        #region Constructors

        public ExpandComponentCommand(Component component)
            : base("Expand component")
        {
            if (component == null)
            {
                throw new ArgumentNullException("component", "Component can't be equal to null");
            }
            this.component = component;
        }

        #endregion

        #region Commands

        public override void Do()
        {
            component.IsCollapsed = false;
            base.Do();
        }

        public override void Undo()
        {
            // True is written rather than the flag's value before Do, so undoing on a component
            // that was already expanded leaves it collapsed.
            component.IsCollapsed = true;
            base.Undo();
        }

        public override void Redo()
        {
            component.IsCollapsed = false;
            base.Redo();
        }

        #endregion
    }
}
