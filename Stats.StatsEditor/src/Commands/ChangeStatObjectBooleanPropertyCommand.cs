/*
 * Sets a bool property of a StatObject, picked by name through reflection, as an undoable
 * InsignificantCommand. The constructor resolves the PropertyInfo once. Swap reads the current
 * value, writes the stored one and keeps the old one, and Do, Undo and Redo all rely on it.
 */
namespace Stats.StatsEditor.Commands
{
    using System;
    using System.Reflection;
    using Stats.StatsDataModel.Stats.Object;
    using UiLibrary.Commands;

    /// <summary>
    /// Команда для изменения логического свойства стата
    /// </summary>
    public class ChangeStatObjectBooleanPropertyCommand : InsignificantCommand
    {
        private readonly StatObject statObject;

        private bool value;

        /// <summary>
        /// Resolved once in the constructor and reused by every Swap.
        /// </summary>
        private PropertyInfo propertyInfo;

        public ChangeStatObjectBooleanPropertyCommand(StatObject statObject, string propertyName, bool value)
            : base($"Change {propertyName}")
        {
            if (null == statObject)
            {
                throw new ArgumentNullException(nameof(statObject));
            }

            if (string.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentNullException(nameof(propertyName));
            }

            this.statObject = statObject;
            // GetType returns the runtime type, so properties declared on a derived StatObject are
            // found as well. The name must match a public property exactly, or the constructor
            // throws.
            propertyInfo = statObject.GetType().GetProperty(propertyName);
            if (null == propertyInfo)
            {
                throw new NullReferenceException(nameof(propertyInfo));
            }

            this.value = value;
        }

        public override void Do()
        {
            base.Do();
            Swap();
        }

        /// <summary>
        /// Redo swaps before calling base.Redo, and Undo calls base.Undo before swapping.
        /// </summary>
        public override void Redo()
        {
            Swap();
            base.Redo();
        }

        public override void Undo()
        {
            base.Undo();
            Swap();
        }

        private void Swap()
        {
            // The property must be of type bool, because the unboxing cast fails for any other
            // type.
            var oldValue = (bool)propertyInfo.GetValue(statObject, null);
            propertyInfo.SetValue(statObject, value, null);
            value = oldValue;
        }
    }
}
