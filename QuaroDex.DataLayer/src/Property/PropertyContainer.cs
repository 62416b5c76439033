using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using QuaroDex.DataLayer.Module;
using QuaroDex.DataLayer.Property.Definitions;
using QuaroDex.DataLayer.Property.ViewData;

namespace QuaroDex.DataLayer.Property
{
    /// <summary>
    /// Contains processes that manages the storage and loading of properties in a categorized format.
    /// </summary>
    public class PropertyContainer
    {
        /// <summary>
        /// Pointer to the definitions used for this factory.
        /// </summary>
        public PropertyDefinitionContainer PropertyDefinitionContainer { get; set; }

        /// <summary>
        /// Pointer to the property tree structure.
        /// </summary>
        public PropertyGroup RootPropertyGroup { get; set; }

        /// <summary>
        /// Retrieves the properties included in this factory, indexed by their id.
        /// </summary>
        public Dictionary<Guid, Property> Properties
        {
            get { return properties; }
        }

        /// <summary>
        /// Builds a new dictionary on each read, so changes to it do not touch Properties.
        /// </summary>
        public Dictionary<Guid, Property> PropertiesForCompilation
        {
            get
            {
                return this.Properties
                    .Where(row => row.Value.PropertyDefinition.CanBeCompiled)
                    .ToDictionary(row => row.Key, row => row.Value);
            }
        }

        public PropertyContainer SyncContainer { get; set; }

        /// <summary>
        /// Gets all properties with value that will be part of bank/resource. This removes
        /// all properties from the given platform that have default value.
        /// </summary>
        /// <param name="platformId">Platform to filter with.</param>
        /// <param name="levelOfDetailsCategory">Category of level of details. NULL if there are no LOD relevants.</param>
        /// <returns>Collection of properties</returns>
        public Dictionary<Guid, Property> GetPropertiesForBinaryBankWithNonDefaultValue(Guid platformId, LodCategory levelOfDetailsCategory)
        {
            // Level-of-detail properties are kept whenever a category is given, even with default
            // values; properties fed by an input are always dropped.
            return this.PropertiesForCompilation
                .Where(row => row.Value.Input == null &&
                    ((row.Value.PropertyDefinition.AllowLevelsOfDetails && levelOfDetailsCategory != null) || row.Value.HasDefaultValue(platformId) == false))
                .ToDictionary(row => row.Key, row => row.Value);
        }

        public ModuleAttribute FindModuleAttribute(Guid propertyId)
        {
            // Searches every module of every factory of the component; returns null when no
            // attribute's property has the id.
            return PropertyDefinitionContainer.ComponentDefinition.ComponentFactories.Values
                .SelectMany(v => v.Modules.Modules)
                .SelectMany(m => m.ModuleAttributes.Values)
                .FirstOrDefault(m => m.Property.Id == propertyId);
        }

        /// <summary>
        /// Load properties from Xml structure.
        /// </summary>
        public PropertyContainer Load(XElement item)
        {
            if (item == null) throw new ArgumentNullException("item");

            item.Elements("property").ToList().ForEach(e =>
            {
                PropertyDefinition pd;
                // Entries whose id has no definition are skipped silently.
                if (this.PropertyDefinitionContainer.FindDefinition(new Guid(e.Attribute("id").Value), out pd))
                {
                    var p = pd.CreateProperty();
                    // Owner is set before Load because loading an input needs the owner, and
                    // assigning Owner registers the property under the definition's id.
                    p.Owner = this;
                    p.Load(e);
                }
            });

            // 5.500. Ensure that base properties are defined before
            // loading layout. This is dirty, but it resolves the problem
            this.SyncProperties();

            return this;
        }

        /// <summary>
        /// Load properties from Xml structure.
        /// </summary>
        public PropertyContainer LoadDefinitions(XElement item)
        {
            if (item == null) throw new ArgumentNullException("item");

            item.Elements("property").ToList().ForEach(e =>
           {
               PropertyDefinition pd;
               if (!PropertyDefinitionContainer.FindDefinition(new Guid(e.Attribute("id").Value), out pd))
               {
                   // Unknown ids create a new definition from the same element, so this file
                   // carries the definitions too.
                   pd = PropertyDefinitionContainer.CreateDefinition(e);
               }

               var p = pd.CreateProperty();
               p.Owner = this;
               p.Load(e);
           });

            return this;
        }

        public void SyncProperties()
        {
            if (this.SyncContainer != null)
            {
                // Cloned properties join under their own id through the Owner setter; ones already
                // present are left unchanged.
                this.SyncContainer.Properties.Values.Where(p => !Properties.ContainsKey(p.Id)).ToList().ForEach(p =>
                    {
                        var clonedProp = p.Clone(this.PropertyDefinitionContainer.ComponentDefinition);
                        clonedProp.Owner = this;
                    });
            }
        }

        /// <summary>
        /// Xml Structure for properties
        /// </summary>
        public XElement Save()
        {
            var properties = new XElement("properties");
            Properties.Values.ToList().ForEach(p => properties.Add(p.Save()));
            return properties;
        }

        /// <summary>
        /// Xml Structure for properties
        /// </summary>
        public XElement SaveDefinitions()
        {
            var properties = new XElement("properties");
            this.Properties.Values
                .Where(p => p.Id != ComponentFactory.NameId && p.Id != ComponentFactory.LocationId)
                .ToList().ForEach(p =>
                {
                    var el = p.PropertyDefinition.Save();

                    if (p.ExpandedStates.Count > 0)
                    {
                        foreach (var expandedState in p.ExpandedStates)
                        {
                            if (expandedState.Value)
                            {
                                el.Add(new XElement("platformmetadata",
                                new XAttribute("platform", expandedState.Key.ToString()),
                                new XAttribute("expanded", expandedState.Value.ToString())));
                            }
                        }
                    }

                    properties.Add(el);
                });

            return properties;
        }

        #region Variables Declaration
        private readonly Dictionary<Guid, Property> properties = new Dictionary<Guid, Property>();
        #endregion
    }
}
