using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using QuaroDex.DataLayer.Property.Types;

namespace QuaroDex.DataLayer.Property
{
    /// <summary>
    /// Manages the core content of the system panel and variable availability.
    /// </summary>
    public static class PropertyManager
    {
        /// <summary>
        /// Tries to find a property type from the system variables.
        /// </summary>
        /// <param name="id">Id to the select.</param>
        /// <returns>The property with the matching id</returns>
        public static PropertyType FindPropertyType(Guid id)
        {
            // Returns null when no type matches.
            return propertyTypes.FirstOrDefault(t => t.Id == id);
        }

        /// <summary>
        /// Tries to find a property type from the system variables.
        /// </summary>
        /// <param name="typeName">Name to the type.</param>
        /// <returns>The type with a matching type name.</returns>
        public static PropertyType FindPropertyType(string typeName)
        {
            return propertyTypes.FirstOrDefault(t => t.Name == typeName);
        }

        /// <summary>
        /// Retrieves the property types in the Property system namespace.
        /// </summary>
        private static List<PropertyType> GetPropertyTypes()
        {
            var propertyTypesTemp = new List<PropertyType>();
            // Every subclass in this assembly is created through a public parameterless
            // constructor at first use of this class; an abstract subclass or one without that
            // constructor makes the initializer throw.
            Assembly.GetExecutingAssembly().GetTypes()
            .Where(t => t.IsSubclassOf(typeof(PropertyType))).ToList().ForEach(
            t => propertyTypesTemp.Add(
            Assembly.GetExecutingAssembly().CreateInstance(t.FullName) as PropertyType));

            return propertyTypesTemp;
        }

        /// <summary>
        /// Storage for property types.
        /// </summary>
        private static List<PropertyType> propertyTypes = GetPropertyTypes();
    }
}
