/*
 * Sets the VisibleIndex of a StatObjectFieldDefinition as an undoable InsignificantCommand.
 * ChangeVisibleIndex trades the stored index with the definition's current one, and Do, Undo and
 * Redo all call it. Only this one definition changes; other definitions' indexes are not shifted.
 */
namespace Stats.StatsEditor.Commands
{
    using System;
    using Stats.StatsDataModel.Stats.Definitions.Fields;
    using UiLibrary.Commands;

    /// <summary>
    /// Команда для изменения порядкового номера колонки при отображении
    /// </summary>
    public sealed class ChangeStatObjectFieldDefinitionVisibleIndexCommand 
        : InsignificantCommand
    {
        #region Fields

        private readonly StatObjectFieldDefinition fieldDefinition;

        private int visibleIndex;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// The description is the same for every field, and visibleIndex is not checked against any
        /// range.
        /// </summary>
        public ChangeStatObjectFieldDefinitionVisibleIndexCommand(StatObjectFieldDefinition fieldDefinition, int visibleIndex)
            : base($"Change fields order")
        {
            if(null == fieldDefinition)
            {
                throw new ArgumentNullException(nameof(fieldDefinition));
            }

            this.fieldDefinition = fieldDefinition;
            this.visibleIndex = visibleIndex;
        }

        #endregion

        #region Public Methods and Operators

        public override void Do()
        {
            base.Do();
            ChangeVisibleIndex();
        }

        public override void Undo()
        {
            ChangeVisibleIndex();
            base.Undo();
        }

        public override void Redo()
        {
            base.Redo();
            ChangeVisibleIndex();
        }
        #endregion

        #region Methods

        /// <summary>
        /// Example: the index is 2 and the command holds 5; Do sets 5 and keeps 2, and Undo sets 2
        /// again.
        /// </summary>
        private void ChangeVisibleIndex()
        {
            var oldValue = visibleIndex;
            visibleIndex = fieldDefinition.VisibleIndex;
            fieldDefinition.VisibleIndex = oldValue;
        }
        #endregion
    }
}
