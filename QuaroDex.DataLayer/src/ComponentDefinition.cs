using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using QuaroDex.DataLayer.Module;
using QuaroDex.DataLayer.Property;
using QuaroDex.DataLayer.Property.Definitions;

namespace QuaroDex.DataLayer
{
	/// <summary>
	/// Represents all component factories, that could be created in this game
	/// </summary>
	public class ComponentDefinition
	{
		/// <summary>
		/// Collection of factories, indexed with names
		/// </summary>
		public Dictionary<string, ComponentFactory> ComponentFactories
		{
			get
			{
				return componentFactories;
			}
		}
		/// <summary>
		/// Collection of inputs
		/// </summary>
		public List<Input> Inputs
		{
			get
			{
				return inputs;
			}
		}
		/// <summary>
		/// Collection of phase definitions
		/// </summary>
		public List<PhaseDefinition> PhaseDefinitions
		{
			get
			{
				return phaseDefinitions;
			}
		}
		/// <summary>
		/// Level of details manager
		/// </summary>
		public LodManager LevelsOfDetailsManager
		{
			get
			{
				return levelsOfDetailsManager;
			}
		}
		/// <summary>
		/// Property definition container
		/// </summary>
		public PropertyDefinitionContainer PropertyDefinitionContainer
		{
			get
			{
				return propertyDefinitionContainer;
			}
		}
		/// <summary>
		/// Module definition
		/// </summary>
		public ModuleDefinition ModuleDefinition
		{
			get
			{
				return moduleDefinition;
			}
		}
		/// <summary>
		/// Keys are always stored lower-case; lookups lower-case the name to match, making them
		/// case-insensitive.
		/// </summary>
		private readonly Dictionary<string, ComponentFactory> componentFactories = new Dictionary<string, ComponentFactory>(128);
		private readonly List<Input> inputs = new List<Input>(32);
		private readonly List<PhaseDefinition> phaseDefinitions = new List<PhaseDefinition>(3);
		private readonly LodManager levelsOfDetailsManager = new LodManager();
		private readonly PropertyDefinitionContainer propertyDefinitionContainer;
		private readonly ModuleDefinition moduleDefinition;
		private Version version = new Version();
		/// <summary>
		/// Ctor
		/// </summary>
		/// <param name="moduleDefinition"></param>
		/// <exception cref="ArgumentNullException"></exception>
		public ComponentDefinition(ModuleDefinition moduleDefinition)
		{
			if(moduleDefinition == null)
			{
				throw new ArgumentNullException("moduleDefinition");
			}
			this.moduleDefinition = moduleDefinition;
			propertyDefinitionContainer = new PropertyDefinitionContainer(this);
		}
		/// <summary>
		/// Finds input by identifier
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public Input FindInput(Guid id)
		{
			return Inputs.FirstOrDefault(e => e.Id == id);
		}
		/// <summary>
		/// Checks wether container contains such component factory or not
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		public bool ContainsComponentFactory(string name)
		{
			// Throws NullReferenceException on a null name.
			return ComponentFactories.ContainsKey(name.ToLower());
		}
		/// <summary>
		/// Creates new component
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		public Component CreateComponent(string name)
		{
			if(string.IsNullOrEmpty(name))
			{
				throw new ArgumentNullException("name");
			}
			// Throws KeyNotFoundException for an unknown name.
			return ComponentFactories[name.ToLower()].CreateComponent();
		}
		/// <summary>
		/// Laods component definition files from document. All component definitions will be clear
		/// </summary>
		/// <param name="item"></param>
		/// <returns></returns>
		public ComponentDefinition Load(XElement item)
		{
			// Clears before validating, so a malformed document leaves the definition empty rather
			// than unchanged.
			Clear();
			var inputsItem = item.Element("inputs");
			var phasesItem = item.Element("phases");
			var componentsItem = item.Element("components");
			// All three sections are required; a missing 'lod' element or 'version' attribute is
			// rejected further down.
			if (inputsItem != null && componentsItem != null && phasesItem != null)
			{
				if (item.Attribute("version") != null)
				{
					if (!Version.TryParse(item.Attribute("version").Value, out version))
					{
						throw new FormatException("Incorrect format of component definition file. Could not read 'version' attribute");
					}
				}
				else
				{
					throw new FormatException("Incorrect format of component definition file. There is no 'version' attribute");
				}
				foreach (var ioItem in inputsItem.Elements("input"))
				{
					// Inputs and phases are loaded before the component factories, whose
					// properties may reference them.
					inputs.Add(new Input().Load(ioItem));
				}
				foreach (var phase  in phasesItem.Elements("object"))
				{
					phaseDefinitions.Add(new PhaseDefinition().Load(phase));
				}
				// Levels of detail have to be loaded before any factory's property data is parsed.
				if (item.Element("lod") != null)
				{
					levelsOfDetailsManager.Load(item.Element("lod"));
				}
				else
				{
					throw new FormatException("Incorrect format of component definition file. There is no 'lod' tag");
				}
				foreach (var cItem in componentsItem.Elements("component"))
				{
					var componentFactory = new ComponentFactory(this);
					componentFactory.Load(cItem);
					// A duplicate check that ignores case, because the keys are lower-cased.
					if(!componentFactories.ContainsKey(componentFactory.Name.ToLower()))
					{
						componentFactories.Add(componentFactory.Name.ToLower(), componentFactory);
					}
					else
					{
						throw new FormatException("Incorrect format of component definition file. There are several components with the identical name");
					}
				}
			}
			else
			{
				throw new FormatException("Incorrect format of component definition file. Inner tags 'inputs', 'phases' and 'components' are necessary");
			}
			return this;
		}
		/// <summary>
		/// Loads component definition list from document
		/// </summary>
		/// <param name="fileName"></param>
		/// <returns></returns>
		public ComponentDefinition Load(String fileName)
		{
			if (string.IsNullOrEmpty(fileName))
			{
				throw new ArgumentNullException("fileName");
			}
			XDocument doc = null;
			// The stream is closed as soon as parsing finishes; doc.Root is then used after it is
			// disposed.
			using (var fs = BelraLor.IO.File.Open((BelraLor.Path)fileName, FileMode.Open, FileAccess.Read))
			{
				doc = XDocument.Load(fs);
			}
			if (doc == null)
			{
				throw new NullReferenceException("doc");
			}
			return Load(doc.Root);
		}
		/// <summary>
		/// Saves component definition
		/// </summary>
		/// <returns></returns>
		public XElement Save()
		{
			// Element order on save (lod, phases, inputs, components) differs from the file layout
			// but does not matter to Load, which looks up elements by name.
			return new XElement("root",
				new XAttribute("version", version.ToString()),
				LevelsOfDetailsManager.Save(),
				new XElement("phases",
					phaseDefinitions.Select(p => p.Save()).ToArray().Cast<object>()
				),
				new XElement("inputs",
					inputs.Select(i => i.Save()).ToArray().Cast<object>()
				),
				new XElement("components",
					componentFactories.Values.Select(cf => cf.Save()).ToArray().Cast<object>()
				)
			);
		}
		/// <summary>
		/// Clears all component definitions
		/// </summary>
		public void Clear()
		{
			LevelsOfDetailsManager.Clear();
			componentFactories.Clear();
			inputs.Clear();
			phaseDefinitions.Clear();
			// Clears property definitions as well, so a reload does not keep definitions from the
			// previous file.
			PropertyDefinitionContainer.Clear();
		}
	}
}
