using System;
using System.Drawing;
using System.Linq;
using System.Xml.Linq;
using QuaroDex.DataLayer.Module;
using QuaroDex.DataLayer.Platforms;
using QuaroDex.DataLayer.Property;
using QuaroDex.DataLayer.Property.Data;
using QuaroDex.DataLayer.Property.Definitions;
using QuaroDex.DataLayer.Property.ViewData;

namespace QuaroDex.DataLayer
{
	/// <summary>
	/// Stores information about component, that could be created at current game
	/// </summary>
	public class ComponentFactory : ComponentBase
	{
		private readonly PropertyGroup propertyGroup;
		private readonly PropertyContainer propertyContainer = new PropertyContainer();
		private string toolTip = String.Empty;
		// Identifier of name property
		private static readonly Guid nameId = new Guid("EF1D7D1E-02B6-4548-80D9-5EF2FBCDA237");
		// Identifier of start - end on timeline property
		private static readonly Guid locationId = new Guid("035B5248-D0CA-44b7-853F-3ACB84110E67");
		// Identifier of property indicates wether lifespan is infinite or not
		private static readonly Guid isInfiniteLifespanId = new Guid("B3D95D98-4A86-4B94-84C5-FD58A083E65F");
		// Identifier of lifespan property
		private static readonly Guid lifespanId = new Guid("352FAC77-0097-47EC-908C-7C0D334FC161");
		/// <summary>
		/// Ctor
		/// </summary>
		/// <param name="componentDefinition"></param>
		public ComponentFactory(ComponentDefinition componentDefinition) : base(componentDefinition.ModuleDefinition)
		{
			// Default used until Load reads the 'color' attribute.
			Color = Color.Gray;
			propertyContainer.RootPropertyGroup = propertyGroup = new PropertyGroup(propertyContainer);
			propertyContainer.PropertyDefinitionContainer = componentDefinition.PropertyDefinitionContainer;
			// Runs on every construction: the Name and Start/End definitions are created once and
			// shared, but each factory gets its own property instances.
			LoadDefaultPropertyDefinitions();
		}
		/// <summary>
		/// Indicates wether current component is particle system or not
		/// </summary>
		public bool IsParticleSystem
		{
			get
			{
				// Case-sensitive comparison.
				return Name == "ParticleSystem";
			}
		}
		/// <summary>
		/// Identifier of name property
		/// </summary>
		public static Guid NameId
		{
			get
			{
				return nameId;
			}
		}
		/// <summary>
		/// Identifier of location property
		/// </summary>
		public static Guid LocationId
		{
			get
			{
				return locationId;
			}
		}
		/// <summary>
		/// Identifier of property indicates wether lifespan is infinite or not
		/// </summary>
		public static Guid IsInfiniteLifespanId
		{
			get
			{
				return isInfiniteLifespanId;
			}
		}
		/// <summary>
		/// Identifier of lifespan property
		/// </summary>
		public static Guid LifespanId
		{
			get
			{
				return lifespanId;
			}
		}
		/// <summary>
		/// Properties of factory. Note, that's not component's properties!!!
		/// </summary>
		public override PropertyContainer Properties
		{
			get
			{
				return propertyContainer;
			}
		}
		/// <summary>
		/// Color of component in UI
		/// </summary>
		public Color Color
		{
			get;
			private set;
		}
		/// <summary>
		/// Tooltip for component
		/// </summary>
		public string ToolTip
		{
			get
			{
				if (!string.IsNullOrEmpty(toolTip))
				{
					return toolTip;
				}
				// Falls back to Name when no tooltip is set.
				return Name;
			}
			set
			{
				toolTip = value;
			}
		}
		/// <summary>
		/// Creates new instance of component
		/// </summary>
		/// <returns></returns>
		public Component CreateComponent()
		{
			// SyncContainer points the new component at this factory's properties, the template
			// that SyncProperties copies from.
			return new Component(Properties.PropertyDefinitionContainer, Properties.PropertyDefinitionContainer.ComponentDefinition.ModuleDefinition) { Properties = { SyncContainer = Properties } };
		}
		// Use this method to load two necessary properties
		private ComponentFactory LoadDefaultPropertyDefinitions()
		{
			PropertyDefinition nameDef;
			// Reuses a definition already registered by an earlier factory, because adding the
			// same Id twice would throw.
			if (!propertyContainer.PropertyDefinitionContainer.PropertyDefinitions.TryGetValue(nameId, out nameDef))
			{
				nameDef = new PropertyDefinition
				{
					Id = nameId,
					Name = "Name",
					Type = "Text"
				};
				if (!nameDef.PropertyViewData.ContainsKey(DefaultPlatform.PlatformId))
				{
					nameDef.PropertyViewData.Add(DefaultPlatform.PlatformId, nameDef.PropertyType.CreateViewData());
				}
				propertyContainer.PropertyDefinitionContainer.PropertyDefinitions.Add(nameDef.Id, nameDef);
			}
			var nameProperty = nameDef.CreateProperty();
			nameProperty.Owner = propertyContainer;
			// Default display name 'Component'.
			nameProperty.SetData(DefaultPlatform.PlatformId, LodCategory.DefaultLevelOfDetailsId, new StringPropertyData(nameProperty) { Value = "Component" });
			PropertyDefinition startEndDef;
			if (!propertyContainer.PropertyDefinitionContainer.PropertyDefinitions.TryGetValue(locationId, out startEndDef))
			{
				startEndDef = new PropertyDefinition
				{
					Id = locationId,
					Name = "Start / End Time",
					Type = "FloatRangeSlider",
					CanBeCompiled = false
				};
				if (!startEndDef.PropertyViewData.ContainsKey(DefaultPlatform.PlatformId))
				{
					// Assumes the view data for 'FloatRangeSlider' is FloatRangeSliderViewData;
					// any other type makes viewData null.
					var viewData = startEndDef.PropertyType.CreateViewData() as FloatRangeSliderViewData;
					// The slider range is capped at 180 on the default platform.
					viewData.Maximum = 180.0f;
					startEndDef.PropertyViewData.Add(DefaultPlatform.PlatformId, viewData);
				}
				propertyContainer.PropertyDefinitionContainer.PropertyDefinitions.Add(startEndDef.Id, startEndDef);
			}
			var startEndProperty = startEndDef.CreateProperty();
			startEndProperty.Owner = propertyContainer;
			// New components default to the range 0 to 2, which gives a Duration of 2.
			startEndProperty.SetData(DefaultPlatform.PlatformId, LodCategory.DefaultLevelOfDetailsId, new FloatRangePropertyData(startEndProperty) { Lower = 0.0f, Upper = 2.0f });
			return this;
		}
		/// <summary>
		/// Loads component factory from document
		/// </summary>
		/// <param name="item"></param>
		/// <returns></returns>
		public ComponentFactory Load(XElement item)
		{
			if (item.Attribute("name") != null && item.Attribute("color") != null && item.Attribute("tooltip") != null)
			{
				int color;
				// 'color' is a signed 32-bit ARGB integer; for example, -8355712 is opaque gray,
				// 0xFF808080.
				if (Int32.TryParse(item.Attribute("color").Value, out color))
				{
					Color = Color.FromArgb(color);
				}
				else
				{
					throw new FormatException("Incorrect format of 'component' tag. Couldn't read 'color' tag. It should be integer");
				}
				Name = item.Attribute("name").Value;
				ToolTip = item.Attribute("tooltip").Value;
				var propertiesXml = item.Element("properties");
				// Definitions are loaded before the property group, which refers to them.
				propertyContainer.LoadDefinitions(propertiesXml);
				if (propertiesXml != null && propertiesXml.Element("propertygroup") != null)
				{
					propertyGroup.Load(propertiesXml.Element("propertygroup"));
				}
				else
				{
					throw new FormatException("Incorrect format of 'component' tag. Each tag should contains inner tag 'properties', which should contains inner tag 'propertygroup'");
				}
				var modules = item.Element("modules");
				if (modules != null)
				{
					Modules.Load(modules);
				}
				else
				{
					// Factories without a 'modules' element get the default module set.
					Modules.CreateDefault();
				}
			}
			else
			{
				throw new FormatException("Incorrect format of 'component' tag. Each tag should contains 'name', 'color' and 'tooltip' attributes");
			}
			return this;
		}
		/// <summary>
		/// Saves component definition into document
		/// </summary>
		/// <returns></returns>
		public XElement Save()
		{
			return new XElement("component",
				new XAttribute("name", Name),
				new XAttribute("tooltip", toolTip),
				new XAttribute("color", Color.ToArgb().ToString()),
				new XElement("properties",
					propertyContainer.SaveDefinitions().Elements(),
					propertyGroup.Save()
				),
				Modules.Save()
			);
		}
	}
}
