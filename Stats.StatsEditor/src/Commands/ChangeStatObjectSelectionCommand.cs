/*
 * Selects or deselects a StatObject as an undoable InsignificantCommand. ChangeSelection trades
 * the stored flag with the object's IsSelected, and Do, Undo and Redo each call it.
 */
namespace Stats.StatsEditor.Commands
{
    using System;
    using Stats.StatsDataModel.Stats.Object;
    using UiLibrary.Commands;

    /// <summary>
    /// Команда для изменения селекта стата
    /// </summary>
    public sealed class ChangeStatObjectSelectionCommand : InsignificantCommand
    {
        private readonly StatObject stat;

        private bool isSelected;

        /// <summary>
        /// The description text reads "Select" or "Deselect" from the requested state. The
        /// null-conditional lets the base call build it, and the null check below then rejects a
        /// missing stat.
        /// </summary>
        public ChangeStatObjectSelectionCommand(StatObject stat, bool isSelected)
            : base($"{(isSelected ? "Select" : "Deselect")} {stat?.Name}")
        {
            if (null == stat)
            {
                throw new ArgumentNullException("stat");
            }

            this.stat = stat;
            this.isSelected = isSelected;
        }

        public override void Do()
        {
            base.Do();
            ChangeSelection();
        }

        public override void Undo()
        {
            ChangeSelection();
            base.Undo();
        }

        public override void Redo()
        {
            base.Redo();
            ChangeSelection();
        }

        /// <summary>
        /// Example: the stat is unselected and the command holds true; Do selects it and keeps
        /// false, and Undo deselects it.
        /// </summary>
        private void ChangeSelection()
        {
            var oldValue = isSelected;
            isSelected = stat.IsSelected;
            stat.IsSelected = oldValue;
        }
    }
}
