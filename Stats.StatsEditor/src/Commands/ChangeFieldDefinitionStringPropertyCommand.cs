/*
 * Sets one named string property of a field definition through reflection, as an undoable command.
 * The constructor resolves the property once by name on the definition's runtime type, so
 * properties of derived definition types can be used. SwapValues exchanges the stored value with
 * the property's current value. Because of this, Do, Undo and Redo each switch between the old
 * value and the new one.
 */
using System;
using System.Reflection;

using UiLibrary.Commands;

using Stats.StatsDataModel.Stats.Definitions.Fields;

namespace Stats.StatsEditor.Commands
{
    /// <summary>
    /// Command for changing property of a string type in StatObjectFieldDefinition
    /// </summary>
    public class ChangeFieldDefinitionStringPropertyCommand : Command
    {
        #region Private fields

        private readonly StatObjectFieldDefinition m_FieldDefinition;

        /// <summary>
        /// Resolved once in the constructor and reused on every swap.
        /// </summary>
        private readonly PropertyInfo m_PropertyInfo;

        /// <summary>
        /// Holds the value not currently on the property: the new value before Do, and the previous
        /// value after Do.
        /// </summary>
        private string m_PropertyValue;

        #endregion

        /// <summary>
        /// Creates an instance of a ChangeFieldDefinitionStringPropertyCommand
        /// </summary>
        /// <param name="fieldDefinition">StatObjectFieldDefinition</param>
        /// <param name="propertyName">Property name</param>
        /// <param name="propertyValue">Property value</param>
        public ChangeFieldDefinitionStringPropertyCommand(StatObjectFieldDefinition fieldDefinition, string propertyName, string propertyValue)
            : base(string.Format("Change {0} value", propertyName))
        {
            if (null == fieldDefinition)
            {
                throw new ArgumentNullException(nameof(fieldDefinition));
            }

            // A null, empty or whitespace-only name is rejected before any reflection lookup.
            if (string.IsNullOrWhiteSpace(propertyName))
            {
                throw new ArgumentNullException(nameof(propertyName));
            }

            // GetProperty(string) finds public properties by a case-sensitive name on the runtime
            // type. It throws AmbiguousMatchException if more than one property matches.
            m_PropertyInfo = fieldDefinition.GetType().GetProperty(propertyName);
            if (null == m_PropertyInfo)
            {
                // An unknown property name fails here, so the swap never runs without a
                // PropertyInfo.
                throw new NullReferenceException(
                    $"StatObjectFieldDefinition doesn't contain property with name '{propertyName}'");
            }

            m_FieldDefinition = fieldDefinition;
            m_PropertyValue = propertyValue;
        }

        /// <summary>
        /// Executes command
        /// </summary>
        public override void Do()
        {
            base.Do();
            SwapValues();
        }

        /// <summary>
        /// Undoes command
        /// </summary>
        public override void Undo()
        {
            SwapValues();
            base.Undo();
        }

        /// <summary>
        /// Redoes command
        /// </summary>
        public override void Redo()
        {
            base.Redo();
            SwapValues();
        }

        /// <summary>
        /// Swaps property value
        /// </summary>
        private void SwapValues()
        {
            string tempValue = m_PropertyValue;
            // The property's current value must be a string or null, or the cast throws
            // InvalidCastException.
            m_PropertyValue = (string)m_PropertyInfo.GetValue(m_FieldDefinition, null);
            // Setting needs an accessible setter; for a read-only property, reflection throws
            // ArgumentException.
            m_PropertyInfo.SetValue(m_FieldDefinition, tempValue, null);
        }
    }
}
