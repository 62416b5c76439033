using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Genome.DataModel.ShortNames
{
    /// <summary>
    /// The list of known short names, loaded from the "short_name_list" element of the short name
    /// list file: a "categories" element and a "short_names" element of names without a category.
    /// </summary>
    public sealed class ShortNameListManager
    {
        private static ShortNameListManager instance;

        public static ShortNameListManager Instance => instance ?? (instance = new ShortNameListManager());

        private ShortNameListManager()
        {
        }

        public CategoryContainer Categories { get; } = new CategoryContainer();

        public ShortNameContainer Uncategorized { get; } = new ShortNameContainer();

        /// <summary>
        /// Every known short name, ShortName.None excluded.
        /// </summary>
        public IEnumerable<ShortName> Names =>
            Categories.Categories.SelectMany(category => category.NameContainer.Names).Concat(Uncategorized.Names);

        /// <summary>
        /// The names without a category, as references by name.
        /// </summary>
        public IEnumerable<ShortNameReference> UncategorizedNames =>
            Uncategorized.Names.Select(name => new ShortNameReference(name.Name));

        /// <summary>
        /// An unknown id gives ShortName.None.
        /// </summary>
        public ShortName GetShortName(Guid id)
        {
            return Names.FirstOrDefault(name => name.Id == id) ?? ShortName.None;
        }

        public void Load(XElement item)
        {
            if (item == null) throw new ArgumentNullException(nameof(item));

            Categories.Clear();
            Uncategorized.Clear();

            var categories = item.Element(CategoryContainer.Tag);
            if (categories != null)
            {
                Categories.Load(categories);
            }
            var names = item.Element(ShortNameContainer.Tag);
            if (names != null)
            {
                Uncategorized.Load(names);
            }
        }
    }
}
