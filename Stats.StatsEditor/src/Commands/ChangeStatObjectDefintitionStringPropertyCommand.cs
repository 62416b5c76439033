namespace Stats.StatsEditor.Commands
{
    using System;
    using System.Reflection;
    using Stats.StatsDataModel.Stats.Definitions;
    using UiLibrary.Commands;

    public class ChangeStatObjectDefintitionStringPropertyCommand 
        : Command
    {
        #region Constants and Fields
        
        /// <summary>
        /// Редактируемое определение объекта
        /// </summary>
        private readonly StatObjectDefinition m_FieldDefinition;

        /// <summary>
        /// Resolved once in the constructor against the definition's runtime type.
        /// </summary>
        private readonly PropertyInfo m_PropertyInfo;

        /// <summary>
        /// Holds the value the next swap writes; it may be null.
        /// </summary>
        private string m_PropertyValue;

        #endregion

        #region Constructors and Destructors

        public ChangeStatObjectDefintitionStringPropertyCommand(StatObjectDefinition fieldDefinition,
            string propertyName, string propertyValue)
            : base($"Change {propertyName} value")
        {
            if (null == fieldDefinition)
            {
                throw new ArgumentNullException("fieldDefinition");
            }

            // Names that are null, empty or only whitespace are all rejected.
            if (string.IsNullOrWhiteSpace(propertyName))
            {
                throw new ArgumentNullException("propertyName");
            }

            // The lookup uses the runtime type, so a property declared on a subclass of
            // StatObjectDefinition can be targeted. The name must match exactly.
            m_PropertyInfo = fieldDefinition.GetType().GetProperty(propertyName);

            if (null == m_PropertyInfo)
            {
                throw new NullReferenceException(string.Format("StatObjectFieldDefinition doesn't contain property with name '{0}'", propertyName));
            }

            m_FieldDefinition = fieldDefinition;
            // propertyValue is not checked, so null is a valid value to set.
            m_PropertyValue = propertyValue;
        }
        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// The base call runs before the swap, and Undo swaps before calling base.Undo.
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
        /// This reads the old value first and then writes the stored one, so the next call reverses
        /// the change. Example: the property is "a" and the command holds "b"; Do sets "b" and
        /// keeps "a", and Undo puts "a" back.
        /// </summary>
        private void SwapValues()
        {
            var temp = m_PropertyValue;
            // A null property value passes through the cast and comes back on Undo. A property
            // whose type is not string makes the cast throw.
            m_PropertyValue = (string) m_PropertyInfo.GetValue(m_FieldDefinition, null);
            m_PropertyInfo.SetValue(m_FieldDefinition, temp, null);
        }
        #endregion
    }
}
