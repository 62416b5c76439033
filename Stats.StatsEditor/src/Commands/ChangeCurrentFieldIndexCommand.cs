/*
 * Moves the current field index of a Stats object as an InsignificantCommand. The stored index and
 * Stats.CurrentFieldIndex are exchanged on each Do, Undo and Redo, so one method covers all three.
 */
namespace Stats.StatsEditor.Commands
{
    using System;
    using StatsDataModel.Stats;
    using UiLibrary.Commands;

    public sealed class ChangeCurrentFieldIndexCommand : InsignificantCommand
    {
        private readonly Stats stats;
        /// <summary>
        /// The target index before the first swap, and the previous index after it. The value is
        /// not range-checked here.
        /// </summary>
        private int currentFieldIndex;

        public ChangeCurrentFieldIndexCommand(Stats stats, int currentFieldIndex)
            : base("Change current cell")
        {
            if (stats == null)
            {
                throw new ArgumentNullException(nameof(stats));
            }

            this.stats = stats;
            this.currentFieldIndex = currentFieldIndex;
        }

        public override void Do()
        {
            base.Do();
            ChangeIndex();
        }

        public override void Undo()
        {
            ChangeIndex();
            base.Undo();
        }

        public override void Redo()
        {
            base.Redo();
            ChangeIndex();
        }

        private void ChangeIndex()
        {
            // Example: the current index is 2 and the command is built with 5. After Do the Stats
            // holds 5 and this field holds 2, and Undo swaps back to 2.
            int newValue = this.currentFieldIndex;
            this.currentFieldIndex = this.stats.CurrentFieldIndex;
            this.stats.CurrentFieldIndex = newValue;
        }
    }
}
