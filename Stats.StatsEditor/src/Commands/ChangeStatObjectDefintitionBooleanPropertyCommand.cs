namespace Stats.StatsEditor.Commands
{
    using System;
    using System.Reflection;
    using Stats.StatsDataModel.Stats.Definitions;
    using UiLibrary.Commands;

    public sealed class ChangeStatObjectDefintitionBooleanPropertyCommand 
        : Command
    {
        #region Constants and Fields

        /// <summary>
        /// Редактируемое определение объекта
        /// </summary>
        private readonly StatObjectDefinition m_FieldDefinition;

        /// <summary>
        /// Resolved once against the definition's runtime type and reused by every SwapValues call.
        /// </summary>
        private readonly PropertyInfo m_PropertyInfo;

        /// <summary>
        /// Holds the value the next swap will write; after Do it holds the value that was replaced.
        /// </summary>
        private bool m_PropertyValue;

        #endregion

        #region Constructors and Destructors

        public ChangeStatObjectDefintitionBooleanPropertyCommand(StatObjectDefinition fieldDefinition, string propertyName, bool propertyValue)
            : base($"Change {propertyName} value")
        {
            if (null == fieldDefinition)
            {
                throw new ArgumentNullException("fieldDefinition");
            }

            // Names that are only whitespace are rejected too, not just null or empty ones.
            if (string.IsNullOrWhiteSpace(propertyName))
            {
                throw new ArgumentNullException("propertyName");
            }

            // GetType gives the runtime type, so properties of a derived definition class are
            // found. The lookup is by exact public property name.
            m_PropertyInfo = fieldDefinition.GetType().GetProperty(propertyName);

            if (null == m_PropertyInfo)
            {
                throw new NullReferenceException(string.Format("StatObjectFieldDefinition doesn't contain property with name '{0}'", propertyName));
            }

            m_FieldDefinition = fieldDefinition;
            m_PropertyValue = propertyValue;
        }
        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// The base call runs before the swap, while Undo swaps first; the base bookkeeping wraps
        /// the change in mirror order.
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
        /// This reads the current value before writing the stored one, and that order is what lets
        /// Undo and Redo reuse the method. Example: the property is false and the command holds
        /// true; Do sets it to true and keeps false for Undo.
        /// </summary>
        private void SwapValues()
        {
            var temp = m_PropertyValue;
            // The property must be bool, because the unboxing cast throws for any other property
            // type.
            m_PropertyValue = (bool) m_PropertyInfo.GetValue(m_FieldDefinition, null);
            m_PropertyInfo.SetValue(m_FieldDefinition, temp, null);
        }
        #endregion
    }
}
