/*
 * Marks one component as selected in an undoable step derived from InsignificantCommand: Do and
 * Redo set Selected to true, and Undo sets it to false.
 */
namespace QuaroDex.EngineLayer.EffectEditor.Commands
{
    using System;

    using QuaroDex.DataLayer;

    using UiLibrary.Commands;

    /// <summary>
    /// Select component with undo/redo support
    /// </summary>
    internal class SelectComponentCommand : InsignificantCommand
    {
        #region Fields

        /// <summary>
        /// Component to select
        /// </summary>
        private readonly Component component;

        #endregion

        #region Constructors and Destructors

        public SelectComponentCommand(Component component) : base("Select Component")
        {
            if (component == null)
            {
                throw new ArgumentNullException("component");
            }

            // The component reference is kept for the command's lifetime and reused by each Do,
            // Redo and Undo.
            this.component = component;
        }

        #endregion

        #region Public methods

        public override void Do()
        {
            this.component.Selected = true;
            base.Do();
        }

        public override void Redo()
        {
            this.component.Selected = true;
            base.Redo();
        }

        public override void Undo()
        {
            // Undo clears the flag unconditionally, so a component that was already selected
            // before Do ends up deselected after undo.
            this.component.Selected = false;
            base.Undo();
        }

        #endregion
    }
}
