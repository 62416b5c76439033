/*
 * Describes one named value of an IChangeableObject to code that works through PropertyDescriptor,
 * such as a property grid. Reads and writes are passed by name to the object captured in the
 * constructor. The component argument that callers pass in is not used, so one descriptor is tied
 * to one object. The same Type is reported as both the component type and the property type.
 */
using System;
using System.ComponentModel;
using System.Windows;

using System.Windows.Resources;

namespace BelraLor
{
    internal class CustomGameObjectPropertyDescriptor : PropertyDescriptor
    {
        private TypeConverter m_typeConv;
        private string m_category;
        private string m_name;
        private IChangeableObject m_gameObj;
        private string m_desc;
        private Type m_type;

        /// <summary>
        /// Passes null attributes to the base class; category is only kept in a field.
        /// </summary>
        public CustomGameObjectPropertyDescriptor(string name, TypeConverter typeConv, string desc, IChangeableObject gameObj, Type type, string category)
            : base(name, null)
        {
            m_typeConv = typeConv;
            m_name = name;
            m_gameObj = gameObj;
            m_desc = desc;
            m_type = type;
            m_category = category;
        }

        public override Type ComponentType
        {
            get
            {
                return m_type;
            }
        }

        public override bool IsReadOnly
        {
            get
            {
                return false;
            }
        }

        public override Type PropertyType
        {
            get
            {
                return m_type;
            }
        }

        public override string Description
        {
            get
            {
                return m_desc;
            }
        }

        public override bool CanResetValue(object component)
        {
            return true;
        }

        /// <summary>
        /// The value comes from m_gameObj under m_name, whatever component is passed in.
        /// </summary>
        public override object GetValue(object component)
        {
            return m_gameObj.GetValue(m_name);
        }

        /// <summary>
        /// Reset leaves the value as it is, even though CanResetValue reports true.
        /// </summary>
        public override void ResetValue(object component)
        {
            //do nothing
        }

        public override void SetValue(object component, object value)
        {
            m_gameObj.SetValue(m_name, value);
        }

        /// <summary>
        /// Returning false means the value is never marked as changed from a default.
        /// </summary>
        public override bool ShouldSerializeValue(object component)
        {
            return false;
        }
    }
}
