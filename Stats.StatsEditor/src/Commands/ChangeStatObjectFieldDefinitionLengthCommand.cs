using System;

using UiLibrary.Commands;
using Stats.StatsDataModel.Stats.Definitions.Fields;

namespace Stats.StatsEditor.Commands
{
    /// <summary>
    /// Command for changing stat column width
    /// </summary>
    public sealed class ChangeStatObjectFieldDefinitionLengthCommand : InsignificantCommand
    {
        #region Private fields

        /// <summary>
        /// The column whose width is exchanged with the stored value.
        /// </summary>
        private readonly StatObjectFieldDefinition fieldDefinition;

        /// <summary>
        /// ItemLengthStep
        /// </summary>
        private int fieldPresetWidth;

        #endregion

        /// <summary>
        /// Creates an instance of a ChangeStatObjectFieldDefinitionLengthCommand
        /// </summary>
        /// <param name="fieldDefinition">StatObjectFieldDefinition</param>
        /// <param name="fieldPresetWidth">ItemLengthStep</param>
        public ChangeStatObjectFieldDefinitionLengthCommand(StatObjectFieldDefinition fieldDefinition, int fieldPresetWidth)
            : base(string.Format("Change {0} field width", fieldDefinition.DisplayName))
        {
            if (null == fieldDefinition)
            {
                throw new ArgumentNullException(nameof(fieldDefinition));
            }

            this.fieldDefinition = fieldDefinition;
            this.fieldPresetWidth = fieldPresetWidth;
        }

        /// <summary>
        /// Executes command
        /// </summary>
        public override void Do()
        {
            base.Do();
            ChangeWidth();
        }

        /// <summary>
        /// Undoes command
        /// </summary>
        public override void Undo()
        {
            ChangeWidth();
            base.Undo();
        }

        /// <summary>
        /// Redoes command
        /// </summary>
        public override void Redo()
        {
            base.Redo();
            ChangeWidth();
        }

        /// <summary>
        /// Swaps field preset length
        /// </summary>
        private void ChangeWidth()
        {
            // Exchanges the stored width with the column's width, so Do and Undo are the same
            // operation.
            int tempWidth = fieldPresetWidth;
            fieldPresetWidth = fieldDefinition.FieldLength;
            fieldDefinition.FieldLength = tempWidth;
        }
    }
}
