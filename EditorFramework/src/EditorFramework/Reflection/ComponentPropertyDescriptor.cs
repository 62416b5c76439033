using System;
using System.Reflection;

namespace EditorFramework.Reflection
{
    /// <summary>
    /// Property descriptor bound to one owning component, so values are read from and written to
    /// that component whatever object the grid passes in.
    /// </summary>
    public class ComponentPropertyDescriptor : SimplePropertyDescriptor
    {
        public object Component { get; }

        public ComponentPropertyDescriptor(object component, PropertyInfo propertyInfo, Attribute[] attributes)
            : base(propertyInfo, attributes)
        {
            Component = component;
        }

        public override object GetValue(object component) => base.GetValue(Component);

        public override void SetValue(object component, object value) => base.SetValue(Component, value);
    }
}
