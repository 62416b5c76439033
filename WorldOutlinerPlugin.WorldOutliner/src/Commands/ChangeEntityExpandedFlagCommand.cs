/*
 * Undoable toggle of an entity's expanded flag that stores one value and swaps it with the
 * entity's current flag on each Do, Undo and Redo.
 */
namespace WorldOutlinerPlugin.WorldOutliner.Commands
{
    #region Using Directives

    using System;

    using UiLibrary.Commands;

    using WorldOutlinerPlugin.AlnoTixDataModel;

    #endregion

    public sealed class ChangeEntityExpandedFlagCommand : Command
    {
        private readonly Entity entity;
        private bool isExpanded;

        public ChangeEntityExpandedFlagCommand(Entity entity, bool isExpanded) :
            base("Change Entity Expanded Flag", true)
        {
            if (entity == null) throw new ArgumentNullException("entity");

            this.entity = entity;
            this.isExpanded = isExpanded;
        }

        // Executes command at first time

        public override void Do()
        {
            base.Do();
            ChangeExpandedFlag();
        }

        // Executes command at undo

        public override void Undo()
        {
            ChangeExpandedFlag();
            base.Undo();
        }

        // Executes command at redo

        public override void Redo()
        {
            base.Redo();
            ChangeExpandedFlag();
        }

        /// <summary>
        /// The field always holds the value to apply next. Example: entity false, command built
        /// with true. Do sets true and stores false, Undo sets false and stores true, and Redo sets
        /// true again.
        /// </summary>
        private void ChangeExpandedFlag()
        {
            var lastIsExpanded = entity.IsExpanded;
            entity.IsExpanded = isExpanded;
            isExpanded = lastIsExpanded;
        }
    }
}
