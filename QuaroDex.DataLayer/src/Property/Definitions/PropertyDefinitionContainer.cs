/*
 * Holds the property definitions of one component, keyed by their id. CreateDefinition parses a
 * 'property' element into a new PropertyDefinition and registers it, and FindDefinition looks one
 * up without throwing.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace QuaroDex.DataLayer.Property.Definitions
{
    public class PropertyDefinitionContainer
    {
        private readonly Dictionary<Guid, PropertyDefinition> propertyDefinitions = new Dictionary<Guid, PropertyDefinition>();
        public Dictionary<Guid, PropertyDefinition> PropertyDefinitions { get { return propertyDefinitions; }}

        private readonly ComponentDefinition componentDefinition;
        public ComponentDefinition ComponentDefinition { get { return componentDefinition; } }
        
        public PropertyDefinitionContainer(ComponentDefinition componentDefinition)
        {
            // A container is always tied to a component definition, so null is rejected here.
            if(componentDefinition == null)
                throw new ArgumentNullException("componentDefinition");

            this.componentDefinition = componentDefinition;
        }

        public void Clear()
        {
            propertyDefinitions.Clear();
        }

        /// <summary>
        /// Returns false and sets definition to null when the id is unknown.
        /// </summary>
        public bool FindDefinition(Guid guid, out PropertyDefinition definition)
        {
            return propertyDefinitions.TryGetValue(guid, out definition);
        }

        public PropertyDefinition CreateDefinition(XElement item)
        {
            // The element is fully loaded before the id check, so a duplicate id throws
            // InvalidOperationException after parsing. The new definition is then discarded and
            // the existing entry stays in place.
            var propertyDefinition = new PropertyDefinition().Load(item);
            if (!propertyDefinitions.ContainsKey(propertyDefinition.Id))
            {
                propertyDefinitions.Add(propertyDefinition.Id, propertyDefinition);
            }
            else
            {
                throw new InvalidOperationException("PropertyDefinition with this id (" + propertyDefinition.Id +") is already contained in dictionary");
            }
            return propertyDefinition;
        }
    }
}
