/*
 * Marks an effect component as collapsed as an undoable step: Do and Redo set its IsCollapsed flag
 * to true, Undo sets it to false, and each then calls the matching base method.
 */
using System;
using UiLibrary.Commands;
using DortaLor;

namespace QuaroDex.EngineLayer.EffectPreviewerPlugin.Commands
{
    /// <summary>
    /// Effect component collapsing command
    /// </summary>
    internal class CollapseComponentCommand : InsignificantCommand
    {
        #region Fields

        /// <summary>
        /// Component whose flag is changed; the constructor rejects null, so it is never null here.
        /// </summary>
        private readonly Component component;

        #endregion

        #region Constructors

        public CollapseComponentCommand(Component component)
            : base("Collapse component")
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
            component.IsCollapsed = true;
            base.Do();
        }

        public override void Undo()
        {
            // False is written rather than the flag's value before Do, so undoing on a component
            // that was already collapsed leaves it expanded.
            component.IsCollapsed = false;
            base.Undo();
        }

        public override void Redo()
        {
            component.IsCollapsed = true;
            base.Redo();
        }

        #endregion
    }
}
