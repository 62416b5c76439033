/*
 * Describes one module type read from a "module" XML element: its id, name, a required flag, a
 * type name and attribute definitions grouped by component name and then by id. A component can
 * use the module only if its name is a key in those groups. A factory whose type name is Emitter
 * is further gated by the component's emitter-type integer matching a default value in its
 * definitions. CreateModule and CreateMutedModule build Module instances tied to the component's
 * module container.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using QuaroDex.DataLayer.Platforms;
using QuaroDex.DataLayer.Property.Data;

namespace QuaroDex.DataLayer.Module
{
    /// <summary>
    /// This class create module's copy(with PropertyInstance)
    /// It using for support Property in different components
    /// </summary>
    public class ModuleFactory
    {
        /// <summary>
        /// Id in xml
        /// </summary>
        public Guid Id { get; private set; }

        /// <summary>
        /// Name in list
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// is module visible
        /// </summary>
        public bool Required { get; private set; }
        
        /// <summary>
        /// if this field contain not null key
        /// then follow fields will be enable for attribute
        /// </summary>
        public Dictionary<string, Dictionary<Guid, ModuleAttributeDefinition>> ModuleAttributeDefinitions
        {
            get { return this.moduleAttributeDefinitions; }
        }

        /// <summary>
        /// Builds a new flat list on each read; a definition listed under several components
        /// appears once per listing.
        /// </summary>
        public List<ModuleAttributeDefinition> AllAttributeDefinitions
        {
            get
            {
                var allAttributeDefinitions = new List<ModuleAttributeDefinition>();
                foreach (Dictionary<Guid, ModuleAttributeDefinition> definitionsById in ModuleAttributeDefinitions.Values)
                {
                    foreach (ModuleAttributeDefinition attributeDefinition in definitionsById.Values)
                    {
                        allAttributeDefinitions.Add(attributeDefinition);
                    }
                }
                return allAttributeDefinitions;
            }
        }

        /// <summary>
        /// Enabled means an attribute-definition group exists under that exact component name; an
        /// empty name throws instead of returning false.
        /// </summary>
        public bool IsEnabledForComponent(string componentName)
        {
            if (string.IsNullOrEmpty(componentName)) 
            {
                throw new ArgumentNullException("componentName");
            }

            return ModuleAttributeDefinitions.ContainsKey(componentName);
        }

        /// <summary>
        /// Any type name other than Emitter can always be created. For Emitter, the component must
        /// be a Component holding the emitter-type property and this factory must define that
        /// property for the component's name; creation is allowed only when the component's value
        /// equals that definition's DefaultValue parsed as int, so DefaultValue "2" admits a value
        /// of 2 and refuses 0. ModuleContainer checks IsEnabledForComponent first, since the lookup
        /// by component.Name throws KeyNotFoundException when no group exists.
        /// </summary>
        public bool CanCreateModule(ComponentBase component)
        {
            if (this.TypeName == "Emitter")
            {
                var comp = component as Component;
                if(comp != null)
                {
                    Guid emitterTypePropertyGuid = new Guid("d1fe8ba8-a5d8-4feb-853a-e0ead4913148");
                    if(comp.Properties.Properties.ContainsKey(emitterTypePropertyGuid)
                        && this.moduleAttributeDefinitions[component.Name].ContainsKey(emitterTypePropertyGuid))
                    {
                        var emitterTypePropertyData = comp.Properties.Properties[emitterTypePropertyGuid].GetData(PlatformManager.DefaultPlatform.Id, LodCategory.DefaultLevelOfDetailsId) as IntegerPropertyData;
                        // int.Parse throws FormatException for a non-integer DefaultValue, before
                        // the data's null check is reached.
                        int valueForModuleCreation = int.Parse(this.moduleAttributeDefinitions[component.Name][emitterTypePropertyGuid].DefaultValue);
                        if(emitterTypePropertyData != null && emitterTypePropertyData.Value == valueForModuleCreation)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Unlike CreateMutedModule, this checks the component for null and neither syncs nor mutes
        /// the module.
        /// </summary>
        public Module CreateModule(ComponentBase component)
        {
            if (component == null)
            {
                throw new ArgumentNullException("component");
            }

            return new Module(this, component.Modules, this.Id, this.Name);
        }

        /// <summary>
        /// Syncs the module with the component before muting it; a null component fails when its
        /// Modules is read.
        /// </summary>
        public Module CreateMutedModule(ComponentBase component)
        {
            var module = new Module(this, component.Modules, this.Id, this.Name);
            module.SyncWithComponent();
            module.IsMuted = true;
            return module;
        }

        /// <summary>
        /// Outer key is the component name that IsEnabledForComponent and CanCreateModule look up;
        /// inner key is a Guid.
        /// </summary>
        readonly Dictionary<string, Dictionary<Guid, ModuleAttributeDefinition>> moduleAttributeDefinitions = new Dictionary<string, Dictionary<Guid, ModuleAttributeDefinition>>();

        public void Clear()
        {
            Id = Guid.Empty;
            Name = string.Empty;
            Required = false;
            ModuleAttributeDefinitions.Clear();
            TypeName = string.Empty;
        }

        /// <summary>
        /// Everything is reset first so a reused factory keeps nothing from an earlier load;
        /// TypeName starts as the name and changes only if a typename attribute is present.
        /// </summary>
        public ModuleFactory Load(XElement item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            Clear();

            Name = item.Attribute("name").Value;
            TypeName = Name;
            Id = new Guid(item.Attribute("id").Value);
            // required wins over visible when both are present; with neither, Required stays false
            // from Clear.
            if (item.Attribute(XName.Get("required")) != null)
            {
                Required = bool.Parse(item.Attribute("required").Value);
            }
            else if (item.Attribute(XName.Get("visible")) != null)
            {
                Required = bool.Parse(item.Attribute("visible").Value);   
            }
            if(item.Attribute("typename") != null)
            {
                TypeName = item.Attribute("typename").Value;
            }

            // Descendants matches property elements at any depth; nothing here adds them to
            // ModuleAttributeDefinitions directly, each loaded definition is only given this
            // factory through its ModuleFactory property.
            item.Descendants("property").ToList().ForEach(e => new ModuleAttributeDefinition().Load(e).ModuleFactory = this);

            return this;
        }

        /// <summary>
        /// No typename or visible attribute is written, so after a reload TypeName falls back to
        /// Name; all attribute definitions go into one flat properties element whatever their
        /// component group.
        /// </summary>
        public XElement Save()
        {
            var moduleAttributes = new XElement("properties");
            ModuleAttributeDefinitions.Values.ToList().ForEach(d => d.Values.ToList().ForEach(a => moduleAttributes.Add(a.Save())));

            return new XElement("module",
                                new XAttribute("name", Name),
                                new XAttribute("id", Id.ToString()),
                                new XAttribute("required", Required.ToString()),
                                moduleAttributes);
        }

        /// <summary>
        /// Compared against "Emitter" in CanCreateModule; set from Name or the typename attribute
        /// during Load.
        /// </summary>
        public string TypeName = string.Empty;
    }
}
