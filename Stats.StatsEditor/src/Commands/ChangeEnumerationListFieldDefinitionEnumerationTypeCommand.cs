/*
 * Sets the enumeration type of an EnumerationListStatObjectFieldDefinition as an undoable command.
 * The constructor stores the list field and the wanted enumeration. Do, Undo and Redo each go
 * through SwapValues, which trades m_Value with the field's current Enumeration, so m_Value always
 * holds the value the next call restores.
 */
using Stats.StatsDataModel.Stats.Definitions.Fields;

namespace Stats.StatsEditor.Commands
{
    using System;
    using Stats.StatsDataModel.Stats.Types.Enumeration;
    using UiLibrary.Commands;

    /// <summary>
    /// Команда для изменения типа перечисления в EnumerationListStatObjectFieldDefinition
    /// </summary>
    public sealed class ChangeEnumerationListFieldDefinitionEnumerationTypeCommand : Command
    {
        #region Fields

        /// <summary>
        /// Поле EnumerationListFieldDefinition
        /// </summary>
        private readonly EnumerationListStatObjectFieldDefinition m_Field;

        /// <summary>
        /// Тип перечисления
        /// </summary>
        private Enumeration m_Value;

        #endregion

        #region Constructors and Destructors

        public ChangeEnumerationListFieldDefinitionEnumerationTypeCommand(EnumerationListStatObjectFieldDefinition field, Enumeration value)
            : base($"Change {field.Name} enumeration type")
        {
            // Both arguments are required, so the first Do never writes a null enumeration.
            if (null == field)
            {
                throw new ArgumentNullException("field");
            }

            if (null == value)
            {
                throw new ArgumentNullException("value");
            }

            m_Field = field;
            m_Value = value;
        }
        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// The base call runs before the swap; Undo reverses that order by swapping before
        /// base.Undo.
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
        /// The exchange makes Undo and Redo the same operation on the field. Example: the field
        /// holds A and the command is built with B; Do leaves the field on B and m_Value on A, and
        /// a later Undo puts A back and keeps B for Redo.
        /// </summary>
        private void SwapValues()
        {
            var temp = m_Value;
            m_Value = m_Field.Enumeration;
            m_Field.Enumeration = temp;
        }
        #endregion
    }
}
