/*
 * A level-of-details category holds a named distance band, a list of level-of-details ids and one
 * container per platform, and reads and writes them as a category element. Load requires all four
 * attributes and the lodids element. It parses the distances with the shared GlobalizationHelper
 * number format that Save also writes with, loads each child lodcontainer, then collects the ids.
 * Any missing or malformed part throws FormatException. Platform lookups go through the container
 * list, and DefaultLevelOfDetailsContainer picks the container for DefaultPlatform.PlatformId.
 */
namespace QuaroDex.DataLayer
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Linq;
	using BelraLor.Helpers;
	using System.Xml.Linq;
    using QuaroDex.DataLayer.Platforms;

	public class LodCategory
	{
		#region Constants

        public static readonly Guid DefaultLevelOfDetailsId;

		#endregion

		#region Constructors and finalizers

		/// <summary>
		/// A new category gets a fresh id, an empty name and a zero-width band at 0.
		/// </summary>
		public LodCategory()
		{
			this.Id = Guid.NewGuid();
			this.Name = string.Empty;
			this.MinimumDistance = 0.0f;
			this.MaximumDistance = 0.0f;
		}
		#endregion

		#region Methods

		public LodCategory Load(XElement item)
		{
            // Containers are emptied before any validation, so a Load that throws still leaves the
            // category with no containers.
            this.containers.Clear();
			var lodsElement = item.Element("lodids");
			if ((item.Attribute("name") != null) && (item.Attribute("id") != null) && (item.Attribute("minimumdistance") != null) && (item.Attribute("maximumdistance") != null) && lodsElement != null)
			{
                float minimumDistance, maximumDistance;
                // Both distances must parse before the name, id or distances change.
                // AllowThousands lets group separators appear in the text.
                if (float.TryParse(item.Attribute("minimumdistance").Value, NumberStyles.Float | NumberStyles.AllowThousands, GlobalizationHelper.NumberFormatInfo, out minimumDistance) && float.TryParse(item.Attribute("maximumdistance").Value, NumberStyles.Float | NumberStyles.AllowThousands, GlobalizationHelper.NumberFormatInfo, out maximumDistance))
					{
						this.Name = item.Attribute("name").Value;
						this.Id = new Guid(item.Attribute("id").Value);
                        this.MinimumDistance = minimumDistance;
                        this.MaximumDistance = maximumDistance;
                        // Only direct lodcontainer children are read, which matches where Save
                        // places them, after the lodids element.
                        foreach (var containerElement in item.Elements("lodcontainer"))
                        {
                            this.containers.Add(new LodContainer().Load(containerElement));
                        }
                        foreach (var levelOfDetailsIdElement in lodsElement.Elements("lodid"))
						{
							if (levelOfDetailsIdElement.Attribute("value") != null)
							{
                                // Each lodid value must parse as a Guid, or the Guid constructor
                                // throws FormatException; by then the containers have already been
                                // added.
                                lodIds.Add(new Guid(levelOfDetailsIdElement.Attribute("value").Value));
							}
							else
							{
								throw new FormatException("Incorrect format of 'lodid' tag. Each tag should have attribute which called 'value' of type guid");
							}
						}
					}
					else
					{
						throw new FormatException("Incorrect format of 'category' tag. Type of 'minimumdistance' and 'maximumdistance' attributes should be float");
					}
			}
			else
			{
				throw new FormatException("Incorrect format of 'category' tag. Attributes 'name', 'id', 'minimumdistance', 'maximumdistance' and inner tag 'lodids' are necessary");
			}
			return this;
		}

		public XElement Save()
		{
			return new XElement("category", new object[]
			                                	{
			                                		new XAttribute("name", Name), new XAttribute("id", Id.ToString()),
			                                		new XAttribute("minimumdistance", MinimumDistance.ToString(GlobalizationHelper.NumberFormatInfo)), new XAttribute("maximumdistance", MaximumDistance.ToString(GlobalizationHelper.NumberFormatInfo)),
                                                    new XElement("lodids", lodIds.Select(li => new XElement("lodid", new XAttribute("value", li.ToString()))).ToArray()), containers.Select(c => c.Save()).ToArray()
			                                	});
        }

        public LodContainer FindLevelOfDetailsContainer(Guid platformId)
        {
			// Returns the first container for the platform, or null if there is none; a second
			// container for the same platform is never returned.
			return LevelsOfDetailsContainers.FirstOrDefault(container => container.PlatformId == platformId);
        }

		#endregion

		#region Properties

        public Guid Id { get; set; }

		public string Name { get; set; }

		public float MinimumDistance { get; set; }

		public float MaximumDistance { get; set; }

        public List<LodContainer> LevelsOfDetailsContainers
        {
            get { return containers;}
        }

        public List<Guid> LevelsOfDetailsIds
		{
			get { return this.lodIds; }
		}

        public LodContainer DefaultLevelOfDetailsContainer
        {
            get { return FindLevelOfDetailsContainer(DefaultPlatform.PlatformId);}
        }

		#endregion

        /// <summary>
        /// Capacity 3 is only an initial size, not a limit.
        /// </summary>
        private readonly List<LodContainer> containers = new List<LodContainer>(3); 
        private readonly List<Guid> lodIds = new List<Guid>(3); 
    }
}
