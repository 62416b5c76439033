using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Reflection;

namespace AlnoTix
{
    // Summary:
    //     Provides information about a property.
    public class CustomPropertyDescriptor : PropertyDescriptor
    {
        /// <summary>
        /// Always reads and writes this bound object; the component argument passed to GetValue and
        /// SetValue is ignored.
        /// </summary>
        private object m_Object;
        private PropertyInfo m_PropertyInfo;

        public CustomPropertyDescriptor(object obj, string displayName, PropertyInfo info, Attribute[] attributes)
            : base(displayName, attributes)
        {
            this.m_Object = obj;
            this.m_PropertyInfo = info;
        }


        //
        // Summary:
        //     Gets the type of the property.
        //
        // Returns:
        //     A System.Type that represents the type of the property.
        public override Type PropertyType
        {
            get
            {
                return this.m_PropertyInfo.PropertyType;
            }
        }

        /// <summary>
        /// Writes to a property without a setter are dropped silently.
        /// </summary>
        public override void SetValue(object component, object value)
        {
            if (m_PropertyInfo.CanWrite)
            {
                m_PropertyInfo.SetValue(m_Object, value, null);
            }
        }

        public override object GetValue(object component)
        {
            object o;
            if (m_PropertyInfo.CanRead)
            {
                o = m_PropertyInfo.GetValue(m_Object, null);
            }
            else
            {
                o = null;
            }
            return o;
        }
        // Summary:
        //     Gets a value indicating whether this property is read-only.
        //
        // Returns:
        //     true if the property is read-only; otherwise, false.
        public override bool IsReadOnly
        {
            get
            {
                return !m_PropertyInfo.CanWrite;
            }
        }

        /// <summary>
        /// No component type is reported, so this descriptor works only through its bound object.
        /// </summary>
        public override Type ComponentType
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Reset is never offered and values are never marked for serialization, so a property grid
        /// shows no bold "modified" state.
        /// </summary>
        public override bool CanResetValue(object component)
        {
            return false;
        }

        public override void ResetValue(object component)
        {
        }

        public override bool ShouldSerializeValue(object component)
        {
            return false;
        }
    }
}
