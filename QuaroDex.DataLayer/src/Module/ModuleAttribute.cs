/*
 * ModuleAttribute wraps one property with its definition and the parameters derived from it. On
 * construction it loads an optional default value into the default-platform, default-detail datum
 * and then builds the parameters. The Owner setter keeps the owning module's dictionary in step
 * with the attribute. Swap exchanges property data and parameters between two attributes and
 * reapplies constraints afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using QuaroDex.DataLayer.Platforms;
using QuaroDex.DataLayer.Property;
using QuaroDex.DataLayer.Property.Data;
using BelraLor.Helpers;

namespace QuaroDex.DataLayer.Module
{
    public class ModuleAttribute
    {
        private Module module;

        public string Name { get; private set; }
        public bool IsSelected { get; set; }
        public bool IsCollapsed { get; set; }

        public bool IsExposed
        {
            // Reads only the default-platform, default-detail datum, while the setter writes every
            // datum of the property.
            get { return Property.GetData(PlatformManager.DefaultPlatform.Id, LodCategory.DefaultLevelOfDetailsId).IsExposed; }
            set
            {
                Property.PropertyData.ForEach(data => data.IsExposed = value);
            }
        }

        public bool HasExposedParameters
        {
            get { return Parameters.Any(p => p.IsExposed); }
        }

        public List<ModuleAttributeParameter> ExposedParameters
        {
            get { return Parameters.Where(p => p.IsExposed).ToList(); }
        }

        public ModuleAttributeDefinition AttributeDefinition { get; private set; }
        public Property.Property Property { get; private set; }
        public readonly List<ModuleAttributeParameter> Parameters = new List<ModuleAttributeParameter>();

        public ModuleAttribute(string name, Property.Property property, ModuleAttributeDefinition attributeDefinition)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }

            if (property == null)
            {
                throw new ArgumentNullException("property");
            }

            if (attributeDefinition == null)
            {
                throw new ArgumentNullException("attributeDefinition");
            }

            Name = name;
            Property = property;
            AttributeDefinition = attributeDefinition;

            // The default is applied by loading a synthesized "datum" element that carries the
            // default platform Id and the value; an empty DefaultValue skips this.
            if (!string.IsNullOrEmpty(AttributeDefinition.DefaultValue))
            {
                Property.GetData(PlatformManager.DefaultPlatform.Id, LodCategory.DefaultLevelOfDetailsId)
                        .Load(new XElement("datum", 
                                           new XAttribute("platform", PlatformManager.DefaultPlatform.Id.ToString()),
                                           new XAttribute("value", AttributeDefinition.DefaultValue)));
            }

            // Built after the default is loaded, so the parameters are derived from the
            // initialised data.
            Parameters.AddRange(ModuleAttributeParameterFactory.GetParametersByProperty(this, Property));
        }

        public bool IsVisible { get { return AttributeDefinition.IsVisible; } }

        /// <summary>
        /// Exchanges all property data between the two attributes, fixing each datum's owner and
        /// channel Ids, then reapplies view constraints to both and exchanges their parameter
        /// lists.
        /// </summary>
        public static void Swap(ModuleAttribute newModuleAttribute, ModuleAttribute oldModuleAttribute)
        {
            // A snapshot is needed because the next line clears the store; each datum object maps
            // to its detail-level Id for re-adding.
            var oldAttributePreviousPropertyData = newModuleAttribute.Property.PropertyData.ToDictionary(propertyData => propertyData, propertyData => propertyData.LevelOfDetailsId).ToList();
            newModuleAttribute.Property.DataStore.Clear();
            oldModuleAttribute.Property.PropertyData.ForEach(data =>
                                                           {
                                                               newModuleAttribute.Property.SetData(data.PlatformID, data.LevelOfDetailsId, data);
                                                               data.Owner = newModuleAttribute.Property;
                                                               ModuleAttributeParameterFactory.FixChannelsId(data);
                                                           });
            oldModuleAttribute.Property.DataStore.Clear();
            oldAttributePreviousPropertyData.ForEach(pair =>
                                                        {
                                                            oldModuleAttribute.Property.SetData(pair.Key.PlatformID, pair.Value, pair.Key);
                                                            pair.Key.Owner = oldModuleAttribute.Property;
                                                            ModuleAttributeParameterFactory.FixChannelsId(pair.Key);
                                                        });

            newModuleAttribute.ApplyConstraint();
            oldModuleAttribute.ApplyConstraint();

            // Copied into a new list because the source list is cleared on the next line.
            var oldModuleParameters = new List<ModuleAttributeParameter>(newModuleAttribute.Parameters);
            newModuleAttribute.Parameters.Clear();
            newModuleAttribute.Parameters.AddRange(oldModuleAttribute.Parameters);
            newModuleAttribute.Parameters.ForEach(parameter => parameter.ModuleAttribute = newModuleAttribute);

            oldModuleAttribute.Parameters.Clear();
            oldModuleAttribute.Parameters.AddRange(oldModuleParameters);
            oldModuleAttribute.Parameters.ForEach(parameter => parameter.ModuleAttribute = oldModuleAttribute);
            // Only the parameters now on oldModuleAttribute get their data constraints reapplied.
            oldModuleAttribute.Parameters.ForEach(parameter => parameter.ApplyDataConstraints());
        }

        public Module Owner
        {
            get
            {
                return module;
            }
            // Assigning the current owner again does nothing; otherwise the attribute leaves the
            // old module's dictionary and is added to the new one under Property.Id.
            set
            {
                if (value != module)
                {
                    if(module != null)
                    {
                        module.ModuleAttributes.Remove(Property.Id);
                    }

                    module = value;

                    if (value != null)
                    {
                        // Dictionary.Add throws if the module already holds an attribute for the
                        // same property Id.
                        value.ModuleAttributes.Add(Property.Id, this);
                    }
                }
            }
        }

        public string UnderlyingType { get { return Property.PropertyDefinition.PropertyType.Name; } }

        public ModuleAttribute Clone(Module owner)
        {
            // The component definition comes from the property's current container and may be null
            // when the property has no owner.
            var componentDefinition = Property.Owner?.PropertyDefinitionContainer?.ComponentDefinition;
            var clonedProperty = Property.Clone(componentDefinition);

            if (owner != null && owner.Properties != null)
            {
                clonedProperty.Owner = owner.Properties;
            }

            // The new attribute has no Owner yet, and its constructor reapplies the definition's
            // default value and builds fresh parameters; only IsCollapsed is copied.
            return new ModuleAttribute(Name, clonedProperty, AttributeDefinition) { IsCollapsed = IsCollapsed };
        }

        private void ApplyConstraint()
        {
             Property.PropertyData.ForEach(data => data.ApplyConstraintsFromViewData());
        }
    }
}
