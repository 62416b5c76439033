/*
 * Wraps one reflected PropertyInfo as a PropertyDescriptor. Values are read and written by
 * reflection on whatever component the grid supplies, and a write raises ValueChanged afterwards.
 * Reset and serialization are switched off, because CanResetValue and ShouldSerializeValue always
 * return false.
 */
using System;
using System.ComponentModel;
using System.Reflection;

namespace EditorFramework.Reflection
{
    /// <summary>
    /// Property descriptor over a reflected property, with the attributes given by the caller; the
    /// component is whatever object the grid passes in.
    /// </summary>
    public class SimplePropertyDescriptor : PropertyDescriptor
    {
        public PropertyInfo PropertyInfo { get; }

        public SimplePropertyDescriptor(PropertyInfo propertyInfo, Attribute[] attributes)
            : base(propertyInfo.Name, attributes)
        {
            PropertyInfo = propertyInfo;
        }

        public override Type ComponentType => PropertyInfo.DeclaringType;

        /// <summary>
        /// Read-only when the property has no setter, or when the supplied attributes include
        /// ReadOnlyAttribute(true); ReadOnlyAttribute(false) leaves a writable property editable.
        /// </summary>
        public override bool IsReadOnly => !PropertyInfo.CanWrite || (Attributes[typeof(ReadOnlyAttribute)] as ReadOnlyAttribute)?.IsReadOnly == true;

        public override Type PropertyType => PropertyInfo.PropertyType;

        public override bool CanResetValue(object component) => false;

        public override object GetValue(object component) => PropertyInfo.GetValue(component, null);

        public override void ResetValue(object component) { }

        public override void SetValue(object component, object value)
        {
            PropertyInfo.SetValue(component, value, null);
            // Raised only after the reflection set returns, so a setter that throws reports no
            // change.
            OnValueChanged(component, EventArgs.Empty);
        }

        public override bool ShouldSerializeValue(object component) => false;
    }
}
