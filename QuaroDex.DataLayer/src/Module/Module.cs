/*
 * Module ties one factory definition to a container's component and holds its attributes, keyed by
 * property Id. Attributes add and remove themselves through ModuleAttribute.Owner rather than
 * being inserted here. A muted module keeps its own PropertyContainer, while an unmuted one builds
 * its attributes on the component's properties. Load reads the muted flag and index from XML, and
 * Save writes them back, with properties included only when muted. SyncWithComponent and
 * RestoreModulePropertiesInComponent move property ownership between the module's container and
 * the component's container.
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
    public class Module
    {
        public readonly ModuleFactory ModuleFactory;
        public readonly ModuleContainer ModuleContainer;

        public readonly string Name;
        public readonly Guid Id;
        public PropertyContainer Properties;

        public string TypeName
        {
            get { return ModuleFactory == null ? string.Empty : ModuleFactory.TypeName; }
        }

        /// <summary>
        /// Filled and emptied by the ModuleAttribute.Owner setter, so each key is the Id of the
        /// attribute's Property.
        /// </summary>
        public readonly Dictionary<Guid, ModuleAttribute> ModuleAttributes = new Dictionary<Guid, ModuleAttribute>();

        public Module(ModuleFactory factory, ModuleContainer moduleContainer, Guid id, string name)
        {
            if (factory == null)
            {
                throw new ArgumentNullException("factory", "Module factory can't be null");
            }

            if (moduleContainer == null)
            {
                throw new ArgumentNullException("moduleContainer", "Module container can't be null");
            }

            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("Name can't be null", "name");
            }

            ModuleFactory = factory;
            ModuleContainer = moduleContainer;
            Name = name;
            Id = id;
            // Required modules take index 0, and others go one past the container's last index, so
            // a LastIndex of 3 gives 4; Load may overwrite this.
            Index = ModuleFactory.Required ? 0 : ModuleContainer.LastIndex + 1;
        }

        public bool HasExposedAttributesOrParameters
        {
            // True if any attribute is exposed itself or has at least one exposed parameter; an
            // empty dictionary gives false.
            get { return ModuleAttributes.Any(pair => pair.Value.IsExposed || pair.Value.HasExposedParameters); }
        }

        public List<ModuleAttribute> ExposedAttributes
        {
            get
            {
                return ModuleAttributes
                    .Select(pair => pair.Value)
                    .Where(a => a.IsExposed || a.HasExposedParameters)
                    .ToList();
            }
        }

        public bool IsCollapsed { get; set; }
        public bool IsSelected { get; set; }
        public bool IsMuted { get; set; }
        public bool IsLocked { get; set; }

        public int Index { get; set; }

        /// <summary>
        /// Rebuilds the attributes from the factory's definitions for the component's name; each
        /// created attribute joins ModuleAttributes when its Owner is set.
        /// </summary>
        public Module InitializeAttributes()
        {
            // Cleared first so repeated calls replace the attributes rather than add to them.
            ModuleAttributes.Clear();
            ModuleFactory.ModuleAttributeDefinitions[ModuleContainer.Component.Name].Values.ToList()
                         .ForEach(a => a.CreateModuleAttribute(IsMuted ? Properties : ModuleContainer.Component.Properties).Owner = this);

            return this;
        }

        /// <summary>
        /// Keeps only the given properties whose keys have a definition for this component, clones
        /// them into Properties (which must already exist), then rebuilds the attributes.
        /// </summary>
        public Module InitializeAttributesByPropertiesFromContainer(PropertyContainer properties)
        {
            Properties.Properties.Clear();

            properties.Properties
                      .Where(pair => ModuleFactory.ModuleAttributeDefinitions[ModuleContainer.Component.Name].ContainsKey(pair.Key))
                      .Select(pair => pair.Value)
                      .ToList()
                      .ForEach(property => property.Clone(Properties.PropertyDefinitionContainer.ComponentDefinition).Owner = Properties);

            return InitializeAttributes();
        }
        /// <summary>
        /// Muted is read first because it decides whether the "properties" element is loaded at
        /// all.
        /// </summary>
        public Module Load(XElement item)
        {
            var muted = item.Attribute(XName.Get("muted"));
            if (muted != null)
            {
                IsMuted = bool.Parse(muted.Value);
            }

            if (IsMuted)
            {
                Properties = new PropertyContainer { PropertyDefinitionContainer = ModuleContainer.Component.Properties.PropertyDefinitionContainer };
                Properties.Load(item.Element("properties"));
                // Drops properties with no matching definition and adds missing ones cloned from
                // the component's sync container.
                SyncWithModuleFactory();
            }

            var index = item.Attribute(XName.Get("index"));
            if (index != null)
            {
                int indexCandidate = int.Parse(index.Value);
                // A stored index already taken by a module in the container is replaced by the
                // first free one; with stored "2" and an existing index 2, FirstAvailableIndex is
                // used.
                Index = ModuleContainer.Modules.Any(module => module.Index == indexCandidate) ? ModuleContainer.FirstAvailableIndex : indexCandidate;
            }
            else
            {
                // Without a stored index, required modules get 0 and others the first free index.
                Index = ModuleFactory.Required ? 0 : ModuleContainer.FirstAvailableIndex;
            }

            return this;
        }

        public XElement Save()
        {
            // Remains null for unmuted modules, and XElement skips null content, so no properties
            // element is written.
            XElement properties = null;
            if (IsMuted)
            {
                properties = Properties.Save();
            }

            return new XElement("module", new XAttribute("id", Id.ToString()), new XAttribute("muted", IsMuted.ToString()), new XAttribute("index", Index.ToString()), properties);
        }

        /// <summary>
        /// A null newContainer keeps the current container; Index and the flags are copied after
        /// the constructor has computed its own index, and IsSelected is not copied.
        /// </summary>
        public Module Clone(ModuleContainer newContainer)
        {
            var clonedModule = new Module(ModuleFactory, newContainer ?? ModuleContainer, Id, Name)
                                   {
                                       IsCollapsed = IsCollapsed,
                                       IsMuted = IsMuted,
                                       IsLocked = IsLocked,
                                       Index = Index,
                                       Properties = new PropertyContainer {PropertyDefinitionContainer = (newContainer ?? ModuleContainer).Component.Properties.PropertyDefinitionContainer}
                                   };

            // ModuleAttribute.Clone attaches each cloned property to the new empty Properties, and
            // setting Owner registers the clone in the new module.
            ModuleAttributes.Values.ToList().ForEach(moduleAttribute => moduleAttribute.Clone(clonedModule).Owner = clonedModule);

            return clonedModule;
        }

        /// <summary>
        /// Gives the module a fresh container and moves each attribute's property into it by
        /// reassigning Owner.
        /// </summary>
        public void SyncWithComponent()
        {
            Properties = new PropertyContainer { PropertyDefinitionContainer = ModuleContainer.Component.Properties.PropertyDefinitionContainer };
            ModuleAttributes.Values.ToList().ForEach(moduleAttribute => moduleAttribute.Property.Owner = Properties);
        }

        public void RestoreDefaultPropertiesInComponent()
        {
            // Puts a default-data copy of each attribute's property into the component's
            // properties, while the attribute keeps its own property.
            ModuleAttributes.Values.ToList().ForEach(moduleAttribute => moduleAttribute.Property.PropertyDefinition.CreatePropertyWithDefaultData().Owner = ModuleContainer.Component.Properties);
        }

        /// <summary>
        /// Reverses SyncWithComponent by handing each attribute's property back to the component.
        /// </summary>
        public void RestoreModulePropertiesInComponent()
        {
            ModuleAttributes.Values.ToList().ForEach(moduleAttribute =>
                                                         {
                                                             // The component's existing property with the same Id
                                                             // is removed before the attribute's property is
                                                             // attached in its place.
                                                             ModuleContainer.Component.Properties.Properties.Remove(moduleAttribute.Property.Id);
                                                             moduleAttribute.Property.Owner = ModuleContainer.Component.Properties;
                                                         });
            Properties = null;
        }

        private void SyncWithModuleFactory()
        {
            // Does nothing when the module has no own properties.
            if (Properties != null)
            {
                // dispose all properties that aren't presented in the module attributes
                var moduleDefinitionPropertiesIds = ModuleFactory.ModuleAttributeDefinitions[ModuleContainer.Component.Name].Values.Select(m => m.PropertyId).ToList();

                Properties.Properties
                          .Where(p => !moduleDefinitionPropertiesIds.Contains(p.Key))
                          .ToList()
                          .ForEach(p => p.Value.Owner = null);

                // Definitions with no property yet get a clone from the component's sync
                // container, owned by this module's Properties.
                moduleDefinitionPropertiesIds.Where(p => !Properties.Properties.ContainsKey(p))
                                             .ToList()
                                             .ForEach(id => ModuleContainer.Component.Properties.SyncContainer.Properties[id].Clone(ModuleContainer.Component.Properties.PropertyDefinitionContainer.ComponentDefinition).Owner = Properties);
            }
        }
    }
}
