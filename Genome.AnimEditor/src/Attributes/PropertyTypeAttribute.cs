/*
 * Attaches a Type to a class, read back through the Type property; derived classes do not inherit
 * it.
 */
using System;

namespace Genome.AnimEditor.Attributes
{
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class PropertyTypeAttribute : Attribute
    {
        public PropertyTypeAttribute(Type type)
        {
            Type = type;
        }

        public Type Type { get; }
    }
}
