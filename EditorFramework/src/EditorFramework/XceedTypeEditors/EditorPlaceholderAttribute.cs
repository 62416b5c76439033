using System;

namespace EditorFramework.XceedTypeEditors
{
    /// <summary>
    /// Names the light-weight editor a property grid may show in place of the full type editor
    /// until the property is edited.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class EditorPlaceholderAttribute : Attribute
    {
        public EditorPlaceholderAttribute(Type placeholderType)
        {
            PlaceholderType = placeholderType;
        }

        public Type PlaceholderType { get; }
    }
}
