/*
 * Undoable change of an entity's selected flag, using one swap for Do, Undo and Redo. The base
 * calls come before applying and after reverting.
 */
namespace WorldOutlinerPlugin.WorldOutliner.Commands
{
    #region Using Directives

    using System;

    using UiLibrary.Commands;

    using WorldOutlinerPlugin.AlnoTixDataModel;

    #endregion

    public sealed class ChangeEntitySelectionCommand : Command
    {
        private readonly Entity entity;
        /// <summary>
        /// Holds the flag the next swap will apply.
        /// </summary>
        private bool isSelected;

        public ChangeEntitySelectionCommand(Entity entity, bool isSelected) : base("Select Entity", true)
        {
            if (entity == null) throw new ArgumentNullException("entity");

            this.entity = entity;
            this.isSelected = isSelected;
        }

        // Executes command at first time

        public override void Do()
        {
            base.Do();
            ChangeSelection();
        }

        // Executes command at undo

        public override void Undo()
        {
            ChangeSelection();
            base.Undo();
        }

        // Executes command at redo

        public override void Redo()
        {
            base.Redo();
            ChangeSelection();
        }

        /// <summary>
        /// Example: unselected entity, command built with true. Do selects and stores false, Undo
        /// deselects and stores true, and Redo selects again.
        /// </summary>
        private void ChangeSelection()
        {
            var lastIsSelected = entity.IsSelected;
            entity.IsSelected = isSelected;
            isSelected = lastIsSelected;
        }
    }
}
