/*
 * Undoable selection change for an entity found by Id among a level's descendants, looked up
 * afresh on every Do, Undo and Redo.
 */
namespace WorldOutlinerPlugin.WorldOutliner.Commands
{
    #region Using Directives

    using System;
    using System.Linq;

    using UiLibrary.Commands;

    using WorldOutlinerPlugin.EoCPluginDataModel;

    #endregion

    internal class ChangeEntitySelectionByGuidCommand : Command
    {
        private readonly LevelEntity levelEntity;
        private readonly Guid entityGuid;
        private bool isSelected;

        /// <summary>
        /// No argument is checked; a null levelEntity makes every call a no-op.
        /// </summary>
        public ChangeEntitySelectionByGuidCommand(LevelEntity levelEntity, Guid entityGuid, bool isSelected) :
            base("Select Entity By Guid", true)
        {
            this.entityGuid = entityGuid;
            this.isSelected = isSelected;
            this.levelEntity = levelEntity;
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

        private void ChangeSelection()
        {
            // Null descendants are skipped, and the first match wins if Ids repeat. When nothing
            // is found, neither the entity nor the stored flag changes, so the next call tries the
            // same value again.
            var target = levelEntity?.Descendants.Where(x => x != null).Where(x => x.Id == entityGuid).FirstOrDefault();
            if (target != null)
            {
                var lastIsSelected = target.IsSelected;
                target.IsSelected = isSelected;
                isSelected = lastIsSelected;
            }
        }
    }
}
