using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Stats.StatsDataModel.Attributes;

namespace Stats.StatsDataModel.Stats.Definitions.Fields
{
    /// <summary>
    /// Creates field definitions by the type names given with [FieldTypeName].
    /// </summary>
    public sealed class StatObjectFieldDefinitionFactory
    {
        private static readonly Dictionary<string, Type> definitionTypes = new Dictionary<string, Type>();

        static StatObjectFieldDefinitionFactory()
        {
            var types = Assembly.GetExecutingAssembly().GetTypes()
                .Where(type => type.IsSubclassOf(typeof(StatObjectFieldDefinition)) && !type.IsAbstract);
            foreach (var type in types)
            {
                foreach (FieldTypeNameAttribute attribute in type.GetCustomAttributes(typeof(FieldTypeNameAttribute), false))
                {
                    definitionTypes.Add(attribute.FieldTypeName, type);
                }
            }
        }

        /// <summary>
        /// All known type names, e.g. for a type chooser.
        /// </summary>
        public static IEnumerable<string> FieldTypeNames => definitionTypes.Keys;

        /// <summary>
        /// Returns null for an unknown or empty type name.
        /// </summary>
        public StatObjectFieldDefinition Create(string fieldTypeName)
        {
            Type type;
            if (string.IsNullOrEmpty(fieldTypeName) || !definitionTypes.TryGetValue(fieldTypeName, out type))
            {
                return null;
            }
            return (StatObjectFieldDefinition)Activator.CreateInstance(type);
        }
    }
}
