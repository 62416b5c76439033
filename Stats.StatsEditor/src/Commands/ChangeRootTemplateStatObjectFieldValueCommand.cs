/*
 * Sets the Guid id of a RootTemplateStatObjectField as an undoable command. The constructor stores
 * the field and the requested id. Do, Undo and Redo each go through SwapValues, which writes the
 * stored id into the field and keeps the field's previous id for the next call.
 */
namespace Stats.StatsEditor.Commands
{
    #region

    using System;
    using Stats.StatsDataModel.Stats.Fields;
    using UiLibrary.Commands;

    #endregion

    /// <summary>
    /// Команда для изменения значения в ячейке типа RootTemplateStatObjectField
    /// </summary>
    public sealed class ChangeRootTemplateStatObjectFieldValueCommand 
        : Command
    {
        #region Fields

        private RootTemplateStatObjectField statObjectField;

        /// <summary>
        /// A nullable id; null means no reference.
        /// </summary>
        private Guid? newValue;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// The id is not validated; null and Guid.Empty are both accepted and handled in
        /// SwapValues.
        /// </summary>
        public ChangeRootTemplateStatObjectFieldValueCommand(RootTemplateStatObjectField statObjectField, Guid? id)
            : base($"Change {statObjectField.Name} value")
        {
            if (null == statObjectField)
            {
                throw new ArgumentNullException(nameof(statObjectField));
            }
            this.statObjectField = statObjectField;
            newValue = id;
        }

        #endregion

        #region Public Methods and Operators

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

        private void SwapValues()
        {
            var temp = statObjectField.Id;
            // A value equal to Guid.Empty is written as null, and null stays null, so an empty id
            // clears the reference. Example: newValue is Guid.Empty and the field holds X; the
            // field becomes null and newValue becomes X, so Undo restores X.
            statObjectField.Id = (newValue != default(Guid)) ? newValue : null;
            newValue = temp;
        }
        #endregion
    }
}
