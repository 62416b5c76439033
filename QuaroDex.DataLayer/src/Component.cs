/*
 * Represents one component placed on an effect timeline. Its start and end times and display name
 * are not stored as fields; they are read from and written to entries in its property container,
 * using default-platform, default-level-of-detail data. It loads from and saves to XML, keeps its
 * track's component list in step with its own track reference, and can clone itself through the
 * factory that created it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using QuaroDex.DataLayer.Module;
using QuaroDex.DataLayer.Platforms;
using QuaroDex.DataLayer.Property;
using QuaroDex.DataLayer.Property.Data;
using QuaroDex.DataLayer.Property.Definitions;
using BelraLor.Helpers;

namespace QuaroDex.DataLayer
{
	/// <summary>
	/// This class represents component that exists in effect
	/// </summary>
	public class Component : ComponentBase
	{
		/// <summary>
		/// Set once in the constructor and also installed as the container's root group, so the
		/// editor and the container share the same tree.
		/// </summary>
		private readonly PropertyGroup propertyGroup;
		/// <summary>
		/// Start time of component
		/// </summary>
		public float Start
		{
			get
			{
				// Assumes the location property exists; if it is absent, FirstOrDefault returns
				// null and the GetData call throws.
				var startEnd = (FloatRangePropertyData)Properties.Properties.Values.FirstOrDefault(propValue => propValue.PropertyDefinition.Id == ComponentFactory.LocationId).GetData(DefaultPlatform.PlatformId, LodCategory.DefaultLevelOfDetailsId);
				return startEnd.Lower;
			}
			set
			{
				// Unlike the getter, the setter does nothing when the location property is absent.
				var startEndProperty = Properties.Properties.Values.FirstOrDefault(propValue => propValue.PropertyDefinition.Id == ComponentFactory.LocationId);
				if (startEndProperty != null)
				{
					var startEnd = (FloatRangePropertyData)startEndProperty.GetData(DefaultPlatform.PlatformId, LodCategory.DefaultLevelOfDetailsId);
					startEnd.Lower = value;
				}
			}
		}
		/// <summary>
		/// End time of component
		/// </summary>
		public float End
		{
			get
			{
				var startEnd = (FloatRangePropertyData)Properties.Properties.Values.FirstOrDefault(propValue => propValue.PropertyDefinition.Id == ComponentFactory.LocationId).GetData(DefaultPlatform.PlatformId, LodCategory.DefaultLevelOfDetailsId);
				return startEnd.Upper;
			}
			set
			{
				var startEndProperty = Properties.Properties.Values.FirstOrDefault(propValue => propValue.PropertyDefinition.Id == ComponentFactory.LocationId);
				if (startEndProperty != null)
				{
					var startEnd = (FloatRangePropertyData)startEndProperty.GetData(DefaultPlatform.PlatformId, LodCategory.DefaultLevelOfDetailsId);
					startEnd.Upper = value;
				}
			}
		}
		/// <summary>
		/// Duration of component
		/// </summary>
		public float Duration
		{
			get
			{
				// Derived from the stored range, for example start 0.5 and end 2.0 give 1.5.
				return End - Start;
			}
		}
		/// <summary>
		/// Display name of component
		/// </summary>
		public string DisplayName
		{
			get
			{
				// Same lookup as Start, but by the name property; it throws if that property is
				// absent.
				return ((StringPropertyData)Properties.Properties.Values.FirstOrDefault(propValue => propValue.PropertyDefinition.Id == ComponentFactory.NameId).GetData(DefaultPlatform.PlatformId, LodCategory.DefaultLevelOfDetailsId)).Value;
			}
			set
			{
				var nameProperty = Properties.Properties.Values.FirstOrDefault(propValue => propValue.PropertyDefinition.Id == ComponentFactory.NameId);
				if (nameProperty != null)
				{
					((StringPropertyData)nameProperty.GetData(DefaultPlatform.PlatformId, LodCategory.DefaultLevelOfDetailsId)).Value = value;
				}
			}
		}
		/// <summary>
		/// Factory where component was created from
		/// </summary>
		public ComponentFactory ComponentFactory
		{
			get;
			set;
		}
		/// <summary>
		/// Properties of components
		/// </summary>
		public override PropertyContainer Properties
		{
			get
			{
				return propertyContainer;
			}
		}
		/// <summary>
		/// Property group of component. It is root element in property editor
		/// </summary>
		public PropertyGroup PropertyGroup
		{
			get
			{
				return propertyGroup;
			}
		}
		/// <summary>
		/// Flag of selection
		/// </summary>
		public bool Selected
		{
			get;
			set;
		}
		private Track track;
		/// <summary>
		/// Handle for track. Set it carefully
		/// </summary>
		public Track Track
		{
			get
			{
				return track;
			}
			set
			{
				// The equality check keeps a component from being added twice to the same track's
				// Components list.
				if (track != value)
				{
					if (track != null)
					{
						// Detach from the old track before switching so that exactly one track
						// lists this component.
						track.Components.Remove(this);
					}
					track = value;
					if (track != null)
					{
						track.Components.Add(this);
					}
				}
			}
		}
		/// <summary>
		/// Returns collection of inputs owned by component
		/// </summary>
		public List<Input> Inputs
		{
			get
			{
				// Builds a new list on every read, so changes to the returned list do not affect
				// the component.
				return Properties.Properties.Values.Where(p => p.Input != null).Select(p => p.Input).ToList();
			}
		}
		/// <summary>
		/// Backs Properties; it is created with the object so the constructor can link the root
		/// group to it.
		/// </summary>
		private readonly PropertyContainer propertyContainer = new PropertyContainer();
		private string instanceName = string.Empty;
		/// <summary>
		/// Returns unique identifier
		/// </summary>
		public string InstanceName
		{
			get
			{
				// The first read of an empty name assigns a GUID, so a saved component always has
				// an instance name.
				GenerateInstanceName();
				return instanceName;
			}
		}
		/// <summary>
		/// Indicates wether component has exposed attributes or parameters
		/// </summary>
		public bool HasExposedAttributesOrParameters
		{
			get
			{
				return Modules.Modules.Any(m => m.HasExposedAttributesOrParameters);
			}
		}
		/// <summary>
		/// Returns collection of exposed modules
		/// </summary>
		public List<Module.Module> ExposedModules
		{
			get
			{
				return Modules.Modules.Where(m => m.HasExposedAttributesOrParameters).ToList();
			}
		}
		/// <summary>
		/// Ctor
		/// </summary>
		/// <param name="propertyDefinitionContainer"></param>
		/// <param name="moduleDefinition"></param>
		/// <exception cref="ArgumentNullException"></exception>
		public Component(PropertyDefinitionContainer propertyDefinitionContainer, ModuleDefinition moduleDefinition) : base(moduleDefinition)
		{
			if (propertyDefinitionContainer == null)
			{
				throw new ArgumentNullException("propertyDefinitionContainer");
			}
			// Builds the group around the container and installs it as root in one step, so both
			// always point at each other.
			Properties.RootPropertyGroup = propertyGroup = new PropertyGroup(propertyContainer);
			propertyContainer.PropertyDefinitionContainer = propertyDefinitionContainer;
			Selected = false;
		}
		/// <summary>
		/// Indicates wether component has infinite life span (particle system only)
		/// </summary>
		public bool IsInfiniteLifespan
		{
			get
			{
				// A dedicated integer flag takes priority: any nonzero value means infinite.
				var lifeSpanProperty = Properties.Properties.Values.FirstOrDefault(p => p.PropertyDefinition.Id == ComponentFactory.IsInfiniteLifespanId);
				if (lifeSpanProperty == null)
				{
					lifeSpanProperty = Properties.Properties.Values.FirstOrDefault(p => p.PropertyDefinition.Id == ComponentFactory.LifespanId);
					if (lifeSpanProperty == null)
					{
						throw new InvalidOperationException("Invalid effect file. There is no Lifespan property in ParticleSystem component");
					}
					// Falls back to the lifespan ramp, which counts as infinite only when every
					// keyframe in every channel is 0, for example keyframes 0 and 0 give true and
					// 0 and 1.5 give false. A ramp with no keyframes also yields true.
					return ((FloatRampPropertyData)lifeSpanProperty.GetData(DefaultPlatform.PlatformId, LodCategory.DefaultLevelOfDetailsId)).Channels.SelectMany(channel => channel.KeyFrames).All(t => t.Value == 0.0f);
				}
				return ((IntegerPropertyData)lifeSpanProperty.GetData(DefaultPlatform.PlatformId, LodCategory.DefaultLevelOfDetailsId)).Value != 0;
			}
		}
		/// <summary>
		/// Removes all modules and properties from component
		/// </summary>
		public void Clear()
		{
			// Empties properties, group and modules so that Load starts from a blank component
			// rather than merging into old data.
			Properties.Properties.Clear();
			PropertyGroup.Clear();
			Modules.Clear();
			Selected = false;
		}
		/// <summary>
		/// Loads component from document
		/// </summary>
		/// <param name="item"></param>
		/// <returns></returns>
		/// <exception cref="ArgumentNullException"></exception>
		public Component Load(XElement item)
		{
			if (item == null)
			{
				throw new ArgumentNullException("item");
			}
			Clear();
			// The class, start and end attributes are required; a missing attribute or a number
			// that does not parse in the helper's format throws.
			Name = item.Attribute("class").Value;
			Start = float.Parse(item.Attribute("start").Value, GlobalizationHelper.NumberFormatInfo);
			End = float.Parse(item.Attribute("end").Value, GlobalizationHelper.NumberFormatInfo);
			if(item.Attribute("instancename") != null)
			{
				// Keeps a stored instance name; without one, a GUID is generated on first read.
				instanceName = item.Attribute("instancename").Value;
			}
			// Resolves the factory by matching the class name; it stays null if no factory
			// matches.
			ComponentFactory = Properties.PropertyDefinitionContainer.ComponentDefinition.ComponentFactories.Values.FirstOrDefault(cf => cf.Name == Name);
			Properties.Load(item.Element("properties"));
			// The properties element is required here; the property group nested inside it is
			// optional.
			var intercomponentItem = item.Element("properties").Element("propertygroup");
			if (intercomponentItem != null)
			{
				PropertyGroup.Load(intercomponentItem);
			}
			var modulesItem = item.Element("modules");
			if(modulesItem != null)
			{
				Modules.Load(modulesItem);
			}
			else
			{
				// Documents without a modules element get the default module set.
				Modules.CreateDefault();
			}
			return this;
		}
		/// <summary>
		/// Saves component into document
		/// </summary>
		/// <returns></returns>
		public XElement Save()
		{
			var propertiesSave = Properties.Save();
			// The property group is written inside the properties element, matching where Load
			// looks for it.
			propertiesSave.Add(PropertyGroup.Save());
			return new XElement("component",
				new XAttribute("class", Name),
				new XAttribute("start", Start.ToString(GlobalizationHelper.NumberFormatInfo)),
				new XAttribute("end", End.ToString(GlobalizationHelper.NumberFormatInfo)),
				new XAttribute("instancename", InstanceName),
				propertiesSave,
				Modules.Save());
		}
		/// <summary>
		/// Creates exact copy of component
		/// </summary>
		/// <returns></returns>
		public Component Clone()
		{
			// Through CreateComponent the new component's container syncs with this factory's
			// properties.
			var clonedComponent = ComponentFactory.CreateComponent();
			clonedComponent.ComponentFactory = ComponentFactory;
			clonedComponent.Name = Name;
			// Each property is cloned and attached to the copy by setting its Owner, then
			// SyncProperties runs on the copy.
			Properties.Properties.Values.ToList().ForEach(property =>
				property.Clone(clonedComponent.Properties.PropertyDefinitionContainer.ComponentDefinition).Owner = clonedComponent.Properties);
			clonedComponent.Properties.SyncProperties();

			// Start and End are copied only after the properties exist, because the setters do
			// nothing on a component that lacks the location property.
			clonedComponent.Start = Start;
			clonedComponent.End = End;
			clonedComponent.Modules.CreateDefault();
			Modules.Modules.ForEach(module =>
			{
				// Modules whose factory is Required are skipped in this loop.
				if (!module.ModuleFactory.Required)
				{
					if (module.IsMuted)
					{
						// A muted module is cloned with its current state, while an unmuted one is
						// rebuilt from its factory with fresh attributes and keyed by the factory
						// Id.
						var clonedModule = module.Clone(clonedComponent.moduleContainer);
						clonedComponent.Modules.ModulesWithId.Add(new KeyValuePair<Guid, Module.Module>(clonedModule.Id, clonedModule));
					}
					else
					{
						clonedComponent.Modules.ModulesWithId.Add(new KeyValuePair<Guid, Module.Module>(module.ModuleFactory.Id, module.ModuleFactory.CreateModule(clonedComponent).InitializeAttributes()));
					}
				}
			});
			// The instance name is not copied, so the clone gets its own GUID on first read.
			return clonedComponent;
		}
		private void GenerateInstanceName()
		{
			// Only assigns when the name is null or empty, so a loaded or already generated name
			// is never replaced.
			if(string.IsNullOrEmpty(instanceName))
			{
				instanceName = Guid.NewGuid().ToString();
			}
		}
	}
}
