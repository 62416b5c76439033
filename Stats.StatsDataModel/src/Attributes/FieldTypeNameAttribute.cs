/*
 * Attribute that tags a class with one or more field type names; it may be repeated on a class and
 * is not inherited.
 */
using System;

namespace Stats.StatsDataModel.Attributes
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public class FieldTypeNameAttribute : Attribute
    {
        public string FieldTypeName { get; }

        public FieldTypeNameAttribute(string fieldTypeName)
        {
            FieldTypeName = fieldTypeName;
        }
    }
}
