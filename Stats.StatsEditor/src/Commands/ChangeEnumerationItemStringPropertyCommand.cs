/*
 * Sets a string property of an EnumerationItem, named at run time, as an undoable command. The
 * constructor finds the property by reflection on the item's runtime type and keeps its
 * PropertyInfo, so an unknown name throws at construction rather than at Do. The swap reads the
 * property, writes the stored value and keeps the old one, so Do, Undo and Redo share it.
 */
namespace Stats.StatsEditor.Commands
{
    using System;
    using System.Reflection;
    using StatsDataModel.Stats.Types.Enumeration;
    using UiLibrary.Commands;

    internal class ChangeEnumerationItemStringPropertyCommand : Command
    {
        private readonly EnumerationItem m_EnumerationItem;
        private readonly PropertyInfo m_PropertyInfo;
        private string m_PropertyValue;

        public ChangeEnumerationItemStringPropertyCommand(EnumerationItem enumerationItem, string propertyName, string propertyValue)
            : base(string.Format("Change {0} value", propertyName))
        {
            if (enumerationItem == null)
            {
                throw new ArgumentNullException(nameof(enumerationItem));
            }

            // Whitespace-only names are refused, as well as null and empty ones.
            if (string.IsNullOrWhiteSpace(propertyName))
            {
                throw new ArgumentNullException(nameof(propertyName));
            }

            // GetProperty with a name alone finds public properties by exact, case-sensitive name
            // on the runtime type, so a property declared on a subclass is found too.
            m_PropertyInfo = enumerationItem.GetType().GetProperty(propertyName);
            if (m_PropertyInfo == null)
            {
                throw new NullReferenceException($"Enumeration doesn't contain property with name '{propertyName}'");
            }

            m_EnumerationItem = enumerationItem;
            m_PropertyValue = propertyValue;
        }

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

        private void SwapValues()
        {
            string lastValue = m_PropertyValue;
            // The property must be of type string, because both the cast here and the SetValue
            // below depend on it.
            m_PropertyValue = (string)m_PropertyInfo.GetValue(m_EnumerationItem, null);
            m_PropertyInfo.SetValue(m_EnumerationItem, lastValue, null);
        }
    }
}
