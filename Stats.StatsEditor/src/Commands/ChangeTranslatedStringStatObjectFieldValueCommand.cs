/*
 * Sets the Value of a TranslatedStringStatObjectField as an undoable command. The constructor
 * stores the field and the new text. SwapValues writes that text into the field and keeps the
 * previous text, so Do, Undo and Redo reduce to the same exchange.
 */
namespace Stats.StatsEditor.Commands
{
    #region

    using System;
    using Stats.StatsDataModel.Stats.Fields;
    using UiLibrary.Commands;

    #endregion

    /// <summary>
    /// Команда для изменения значения в ячейке типа TranslatedStringStatObjectField
    /// </summary>
    public sealed class ChangeTranslatedStringStatObjectFieldValueCommand : Command
    {
        #region Fields

        private TranslatedStringStatObjectField statObjectField;

        private string newValue;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Only the field argument is validated; the new text may be null or empty.
        /// </summary>
        public ChangeTranslatedStringStatObjectFieldValueCommand(TranslatedStringStatObjectField statObjectField, string value)
            : base($"Change {statObjectField.Name} value")
        {
            if (null == statObjectField)
            {
                throw new ArgumentNullException(nameof(statObjectField));
            }
            this.statObjectField = statObjectField;
            newValue = value;
        }


        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// The base call comes first here, while Undo runs the swap before the base call.
        /// </summary>
        public override void Do()
        {
            base.Do();
            SwapValues();
        }

        public override void Undo()
        {
            SwapValues();
            base.Undo();
        }

        public override void Redo()
        {
            base.Redo();
            SwapValues();
        }
        #endregion

        #region Methods

        /// <summary>
        /// Example: the field holds "x" and the command holds "y"; Do writes "y" and keeps "x", and
        /// Undo restores "x".
        /// </summary>
        private void SwapValues()
        {
            var temp = statObjectField.Value;
            statObjectField.Value = newValue;
            newValue = temp;
        }
        #endregion
    }
}
