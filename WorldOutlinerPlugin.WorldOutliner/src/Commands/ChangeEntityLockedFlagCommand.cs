/*
 * Undoable change of an entity's locked flag. Do, Undo and Redo each run the same swap, so calls
 * must alternate between applying and reverting.
 */
namespace WorldOutlinerPlugin.WorldOutliner.Commands
{
    #region Using Directives

    using System;

    using UiLibrary.Commands;

    using WorldOutlinerPlugin.AlnoTixDataModel;

    #endregion

    public sealed class ChangeEntityLockedFlagCommand : Command
    {
        private readonly Entity entity;
        private bool isLocked;

        public ChangeEntityLockedFlagCommand(Entity entity, bool isLocked) :
            base("Change Entity Locked Flag", true)
        {
            if (entity == null) throw new ArgumentNullException("entity");

            this.entity = entity;
            this.isLocked = isLocked;
        }

        // Executes command at first time

        public override void Do()
        {
            base.Do();
            ChangeLockedFlag();
        }

        // Executes command at undo

        public override void Undo()
        {
            ChangeLockedFlag();
            base.Undo();
        }

        // Executes command at redo

        public override void Redo()
        {
            base.Redo();
            ChangeLockedFlag();
        }

        private void ChangeLockedFlag()
        {
            // The swap leaves the previous flag in the field. So a command built with true on an
            // unlocked entity locks on Do, unlocks on Undo and locks again on Redo.
            var lastLockedFlag = entity.IsLocked;
            entity.IsLocked = isLocked;
            isLocked = lastLockedFlag;
        }
    }
}
