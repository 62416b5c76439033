/*
 * Undoable change of an entity's hidden-in-scene flag, applied by one swap routine shared by Do,
 * Undo and Redo.
 */
namespace WorldOutlinerPlugin.WorldOutliner.Commands
{
    #region Using Directives

    using System;

    using UiLibrary.Commands;

    using WorldOutlinerPlugin.AlnoTixDataModel;

    #endregion

    public sealed class ChangeEntityHiddenInSceneFlagCommand : Command
    {
        private readonly Entity entity;
        /// <summary>
        /// Holds the value the next swap applies; after each swap it holds the value that was
        /// replaced.
        /// </summary>
        private bool isHidden;

        public ChangeEntityHiddenInSceneFlagCommand(Entity entity, bool isHidden) :
            base("Change Entity Hidden Flag", true)
        {
            if (entity == null) throw new ArgumentNullException("entity");

            this.entity = entity;
            this.isHidden = isHidden;
        }

        // Executes command at first time

        public override void Do()
        {
            base.Do();
            ChangeHiddenFlag();
        }

        // Executes command at undo

        public override void Undo()
        {
            ChangeHiddenFlag();
            base.Undo();
        }

        // Executes command at redo

        public override void Redo()
        {
            base.Redo();
            ChangeHiddenFlag();
        }

        /// <summary>
        /// Example: hidden false, command built with true. Do hides and stores false, and Undo
        /// shows and stores true.
        /// </summary>
        private void ChangeHiddenFlag()
        {
            var lastHiddenFlag = entity.IsHiddenInScene;
            entity.IsHiddenInScene = isHidden;
            isHidden = lastHiddenFlag;
        }
    }
}
