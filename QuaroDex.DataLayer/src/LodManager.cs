/*
 * Owns the list of level-of-details categories and reads and writes it as a lod element with a
 * categories child. Each entry is loaded and saved by LodCategory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace QuaroDex.DataLayer
{
	public class LodManager
	{
		public LodManager()
		{
		}

		public List<LodCategory> LevelsOfDetailsCategories
		{
			get { return levelsOfDetailsCategories; }
		}

		public LodCategory FindCategory(Guid lodCategoryId)
		{
			// Returns the first category with the given id, or null when none matches.
			return this.LevelsOfDetailsCategories.FirstOrDefault(c => c.Id == lodCategoryId);
		}


		public LodManager Load(XElement item)
		{
			// The list is cleared before reading, so Load replaces the categories. A missing
			// categories element then throws ApplicationException and leaves the list empty.
			Clear();
			var categoriesElement = item.Element("categories");
			if (categoriesElement != null)
			{
				foreach (var levelOfDetailsCategoryElement in categoriesElement.Elements("category"))
				{
				    levelsOfDetailsCategories.Add(new LodCategory().Load(levelOfDetailsCategoryElement));
				}
			}
			else
			{
				throw new ApplicationException("Incorrect format of 'lod' tag. Inner tag 'categories' is necessary");
			}
			return this;
		}

		public XElement Save()
		{
			return new XElement("lod", new XElement("categories", levelsOfDetailsCategories.Select(lc => lc.Save()).ToArray()));
		}

		public void Clear()
		{
			this.LevelsOfDetailsCategories.Clear();
		}

		private readonly List<LodCategory> levelsOfDetailsCategories = new List<LodCategory>(8);
	}
}
