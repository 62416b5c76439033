/*
 * Changes which StatObject a Stats object treats as current, as an InsignificantCommand. A stored
 * StatObject is exchanged with Stats.CurrentStatObject on each Do, Undo and Redo.
 */
namespace Stats.StatsEditor.Commands
{
    using System;
    using StatsDataModel.Stats;
    using StatsDataModel.Stats.Object;
    using UiLibrary.Commands;

    public sealed class ChangeCurrentStatObjectCommand : InsignificantCommand
    {
        private readonly Stats stats;
        /// <summary>
        /// May be null, since the constructor checks only stats. A null value is written to
        /// CurrentStatObject as given.
        /// </summary>
        private StatObject statObject;

        public ChangeCurrentStatObjectCommand(Stats stats, StatObject statObject)
            : base("Change current cell")
        {
            if (stats == null)
            {
                throw new ArgumentNullException(nameof(stats));
            }

            this.stats = stats;
            this.statObject = statObject;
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
            // After Do this field holds the StatObject that was current before, which Undo then
            // puts back.
            StatObject newValue = this.statObject;
            this.statObject = this.stats.CurrentStatObject;
            this.stats.CurrentStatObject = newValue;
        }
    }
}
