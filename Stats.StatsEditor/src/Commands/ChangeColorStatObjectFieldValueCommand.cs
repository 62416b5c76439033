using System;

using Stats.StatsDataModel.Stats.Fields;

using UiLibrary.Commands;

namespace Stats.StatsEditor.Commands
{
    /// <summary>
    /// Command for changing ColorStatObjectField value
    /// </summary>
    public class ChangeColorStatObjectFieldValueCommand : Command
    {
        #region Private fields

        /// <summary>
        /// The colour field whose value is exchanged with the stored string.
        /// </summary>
        private readonly ColorStatObjectField model;

        /// <summary>
        /// Color string
        /// </summary>
        private string colorString;

        #endregion

        /// <summary>
        /// Creates an instance of a ChangeColorStatObjectFieldValueCommand
        /// </summary>
        /// <param name="model">ColorStatObjectField model</param>
        /// <param name="colorString">Color string</param>
        public ChangeColorStatObjectFieldValueCommand(ColorStatObjectField model, string colorString)
            : base(string.Format("Change {0} value", model?.Name))
        {
            if (null == model)
            {
                throw new ArgumentNullException(nameof(model));
            }

            this.model = model;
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
        /// Swaps the value
        /// </summary>
        private void Swap()
        {
            // Swapping twice restores the original value, so this one routine serves Do, Undo and
            // Redo.
            string tempColorString = colorString;
            colorString = model.Value;
            model.Value = tempColorString;
        }
    }
}
