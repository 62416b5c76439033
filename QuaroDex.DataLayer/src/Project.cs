/*
 * Keeps the settings of an effects project (name, effect and component definition paths, id and
 * per-platform information) and converts them to and from a "root"/"project" XML tree. The
 * constructor calls Clear, which sets a fresh Guid and non-null defaults, so Save works on a new
 * instance. Load overwrites only the values that the XML contains.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using QuaroDex.DataLayer.Platforms;
using BelraLor.Helpers;

namespace QuaroDex.DataLayer
{
	public class Project
	{
		/// <summary>
		/// Keyed by each platform's Id. Save writes the entries in the dictionary's enumeration
		/// order.
		/// </summary>
		private readonly Dictionary<Guid, PlatformInformation> platformsInformation = new Dictionary<Guid, PlatformInformation>(2);
		private string pathToProjectFile;

		public Project()
		{
			Clear();
		}

		public Guid Id { get; set; }
		public string Name { get; set; }
		public string PathToEffects { get; set; }
		public string ComponentDefinitionFullFileName { get; set; }
		public string PathToComponentDefinitionFile { get; set; }
		public string PathToProjectFile
		{
			get
			{
				return pathToProjectFile;
			}
			set
			{
				// Expands %NAME% environment variable references when assigned, so the getter
				// returns the expanded text.
				pathToProjectFile = Environment.ExpandEnvironmentVariables(value);
			}
		}
		public Dictionary<Guid, PlatformInformation> PlatformsInformation
		{
			get
			{
				return platformsInformation;
			}
		}

		/// <summary>
		/// Expects the root element, not the project element. A missing attribute leaves the
		/// current value in place.
		/// </summary>
		public Project Load(XElement item)
		{
			var projectElement = item.Element("project");
			if (projectElement != null)
			{
				if (projectElement.Attribute("name") != null)
				{
					Name = projectElement.Attribute("name").Value;
				}

				if (projectElement.Attribute("fxpath") != null)
				{
					PathToEffects = projectElement.Attribute("fxpath").Value;
				}

				if (projectElement.Attribute("xcdname") != null)
				{
					ComponentDefinitionFullFileName = projectElement.Attribute("xcdname").Value;
				}

				if (projectElement.Attribute("xcdpath") != null)
				{
					PathToComponentDefinitionFile = projectElement.Attribute("xcdpath").Value;
				}

				if (projectElement.Attribute("id") != null)
				{
					Id = new Guid(projectElement.Attribute("id").Value);
				}

				var platformsElement = projectElement.Element("platforms");
				if (platformsElement != null)
				{
					// Old entries are dropped only when a platforms element exists. The same
					// platform id appearing twice makes Dictionary.Add throw ArgumentException.
					platformsInformation.Clear();
					foreach (var platformInformationElement in platformsElement.Elements("platform"))
					{
						var platformInformation = new PlatformInformation().Load(platformInformationElement);
						platformsInformation.Add(platformInformation.Platform.Id, platformInformation);
					}
				}
			}
			else
			{
				throw new FormatException(
					"Project file (.fxproj) has incorrect format. Root tag ('root') should contains inner tag 'project'");
			}

			return this;
		}

		public XElement Save()
		{
			return new XElement("root",
				new XElement("project",
					new XAttribute("name", Name),
					new XAttribute("fxpath", PathToEffects),
					new XAttribute("xcdname", ComponentDefinitionFullFileName),
					new XAttribute("xcdpath", PathToComponentDefinitionFile),
					new XAttribute("id", Id.ToString()),
					PlatformsInformation.Count > 0 ? new XElement("platforms", PlatformsInformation.Select(p => p.Value.Save())) : null));
		}

		public void Clear()
		{
			Id = Guid.NewGuid();
			Name = "New project";
			PathToEffects = string.Empty;
			ComponentDefinitionFullFileName = string.Empty;
			PathToComponentDefinitionFile = string.Empty;
			platformsInformation.Clear();
		}

		public string GetAbsolutePathToEffectFile(string relativePathToEffectFile)
		{
			// Plain string concatenation that adds no separator, so any separator between the two
			// paths must already be part of one of them.
			return PathHelper.FindAbsolutePath(PathToProjectFile + PathToEffects, relativePathToEffectFile);
		}
    }
}
