using System;

using UiLibrary.Commands;

using Stats.StatsDataModel.Stats.Object;

namespace Stats.StatsEditor.Commands
{
    /// <summary>
    /// Command for changing stat object color
    /// </summary>
    public sealed class ChangeStatObjectColorCommand : Command
    {
        #region Private fields

        /// <summary>
        /// The stat whose colour is exchanged with the stored string.
        /// </summary>
        private readonly StatObject stat;

        /// <summary>
        /// Color string
        /// </summary>
        private string colorString;

        #endregion

        /// <summary>
        /// Creates an instance of a ChangeStatObjectColorCommand
        /// </summary>
        /// <param name="stat">Stat</param>
        /// <param name="colorString">Color string</param>
        public ChangeStatObjectColorCommand(StatObject stat, string colorString)
            : base(string.Format("Change {0} color", stat?.Name))
        {
            if (null == stat)
            {
                throw new ArgumentNullException(nameof(stat));
            }

            this.stat = stat;
            this.colorString = colorString;
        }

        /// <summary>
        /// Executes command
        /// </summary>
        public override void Do()
        {
            base.Do();
            Swap();
        }

        /// <summary>
        /// Undoes command
        /// </summary>
        public override void Undo()
        {
            Swap();
            base.Undo();
        }

        /// <summary>
        /// Redoes command
        /// </summary>
        public override void Redo()
        {
            base.Redo();
            Swap();
        }

        /// <summary>
        /// Swaps properties values
        /// </summary>
        private void Swap()
        {
            // Each call exchanges the stored colour with the stat's colour, so a second call
            // restores the first value. This one routine serves Do, Undo and Redo.
            string tempColorString = colorString;
            colorString = stat.Color;
            stat.Color = tempColorString;
        }
    }
}
