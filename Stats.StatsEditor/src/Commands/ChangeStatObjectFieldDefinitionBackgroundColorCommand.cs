/*
 * Sets the FieldColor of a StatObjectFieldDefinition as an undoable command and also drives the
 * IsModified flag of the shared StatObjectDefinitionManager singleton. The constructor records
 * that flag as it was when the command was built. Do marks the definitions modified after the
 * colour change. Undo puts the recorded flag back only for the duration of base.Undo and marks the
 * definitions modified again afterwards. Redo changes the colour without touching the flag.
 */
using Stats.StatsDataModel.Stats.Definitions;

namespace Stats.StatsEditor.Commands
{
    using System;
    using Stats.StatsDataModel.Stats.Definitions.Fields;
    using UiLibrary.Commands;

    /// <summary>
    /// Команда для изменения цвета ячеек, относящихся к определённой колонке.
    /// </summary>
    internal class ChangeStatObjectFieldDefinitionBackgroundColorCommand 
        : Command
    {
        #region Constants and Fields

        /// <summary>
        /// Определение колонки
        /// </summary>
        private readonly StatObjectFieldDefinition m_FieldDefinition;

        /// <summary>
        /// Цвет ячеек
        /// </summary>
        private string m_CellColorString;

        /// <summary>
        /// Исходное состояние модификации определений
        /// </summary>
        private readonly bool m_IsDefinitionModified;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// The null-conditional keeps the description text from throwing, so the explicit null
        /// check below is what rejects a missing definition. colorString may be null.
        /// </summary>
        public ChangeStatObjectFieldDefinitionBackgroundColorCommand(StatObjectFieldDefinition fieldDefinition, string colorString)
            : base($"Change {fieldDefinition?.DisplayName} column header color")
        {
            if (null == fieldDefinition)
            {
                throw new ArgumentNullException("fieldDefinition");
            }

            m_FieldDefinition = fieldDefinition;
            m_CellColorString = colorString;
            // This snapshot is taken when the command is built, not when Do runs, so it reflects
            // the manager's state at that moment.
            m_IsDefinitionModified = StatObjectDefinitionManager.Instance.IsModified;
        }

        #endregion

        #region Public Methods and Operators

        public override void Do()
        {
            base.Do();
            Swap();
            // IsModified is set after the swap, so the flag is raised only once the colour is in
            // place.
            StatObjectDefinitionManager.Instance.IsModified = true;
        }

        public override void Undo()
        {
            Swap();
            // The recorded flag is in effect only while base.Undo runs; the line after base.Undo
            // sets it back to true.
            StatObjectDefinitionManager.Instance.IsModified = m_IsDefinitionModified;
            base.Undo();
            StatObjectDefinitionManager.Instance.IsModified = true;

        }

        /// <summary>
        /// Unlike Do and Undo, Redo leaves IsModified as it is.
        /// </summary>
        public override void Redo()
        {
            base.Redo();
            Swap();
        }
        #endregion

        #region Methods

        /// <summary>
        /// Example: FieldColor is "red" and the command holds "blue"; Do sets "blue" and keeps
        /// "red", and Undo restores "red".
        /// </summary>
        private void Swap()
        {
            var temp = m_CellColorString;
            m_CellColorString = m_FieldDefinition.FieldColor;
            m_FieldDefinition.FieldColor = temp;
        }
        #endregion
    }
}
