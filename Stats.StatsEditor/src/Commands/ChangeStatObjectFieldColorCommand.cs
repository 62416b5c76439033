/*
 * Sets the Color string of a StatObjectField as an undoable command. The constructor keeps the
 * field and the wanted colour. Swap trades that colour with the field's current one, and Do, Undo
 * and Redo all call it, so the stored string is always the one the next call applies.
 */
namespace Stats.StatsEditor.Commands
{
    using System;
    using Stats.StatsDataModel.Stats.Fields;
    using UiLibrary.Commands;

    /// <summary>
    /// Команда для изменения цвета конкретной колонки
    /// </summary>
    public sealed class ChangeStatObjectFieldColorCommand 
        : Command
    {
        #region Fields
        
        #region Readonly Fields

        /// <summary>
        /// Поле стата
        /// </summary>
        private readonly StatObjectField m_StatObjectField;
        #endregion

        /// <summary>
        /// Цвет колонки
        /// </summary>
        private string m_ColorString;
        #endregion

        #region Constructors and Destructors
        /// <summary>
        /// The null-conditional in the description text keeps the base call from throwing, and the
        /// null check below then rejects the argument. colorString is stored as given, including
        /// null or empty.
        /// </summary>
        public ChangeStatObjectFieldColorCommand(StatObjectField statObjectField, string colorString)
            : base($"Change {statObjectField?.Name} color")
        {
            if (null == statObjectField)
            {
                throw new ArgumentNullException("statObjectField");
            }

            m_StatObjectField = statObjectField;
            m_ColorString = colorString;
        }
        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// The base call runs before Swap; Undo reverses that order.
        /// </summary>
        public override void Do()
        {
            base.Do();
            Swap();
        }

        public override void Undo()
        {
            Swap();
            base.Undo();
        }

        public override void Redo()
        {
            base.Redo();
            Swap();
        }
        #endregion

        #region Methods

        /// <summary>
        /// Example: the field's colour is "red" and the command holds "blue"; Do sets "blue" and
        /// keeps "red", and Undo sets "red" and keeps "blue" for Redo.
        /// </summary>
        private void Swap()
        {
            var temp = m_ColorString;
            m_ColorString = m_StatObjectField.Color;
            m_StatObjectField.Color = temp;
        }
        #endregion
    }
}
