/*
 * Reads one category XML element into a name, an integer reference and a container of short names.
 * It throws InvalidDataException when the element tag, the name attribute or the short_names child
 * is missing.
 */
using System;
using System.IO;
using System.Xml.Linq;

namespace Genome.DataModel.ShortNames
{
    public sealed class Category
    {
        public const string Tag = "category";
        private const string NameTag = "name";
        private const string ReferenceTag = "ref";

        /// <summary>
        /// Created once in the constructor with this category as its Owner, and refilled rather
        /// than replaced on each Load.
        /// </summary>
        public readonly ShortNameContainer NameContainer;

        public string Name { get; private set; }
        public int Reference { get; private set; }

        public Category()
        {
            NameContainer = new ShortNameContainer {Owner = this};
            Reference = -1;
        }

        void Clear()
        {
            Name = string.Empty;
            Reference = -1;
            NameContainer.Clear();
        }

        public Category Load(XElement item)
        {
            Clear();

            if (item == null) throw new ArgumentNullException("item");

            if (item.Name.ToString() != Tag)
                throw new InvalidDataException("It is not a category");

            if (item.Attribute(NameTag) == null)
                throw new InvalidDataException("Cannot load category because it doesn't have a name");

            if (item.Element("short_names") == null)
                throw new InvalidDataException("Cannot load short name container");

            Name = item.Attribute(NameTag).Value;

            int result;
            // TryParse sets result to 0 on failure, so a value such as "abc" leaves Reference at
            // 0, not at the -1 of a new category.
            Int32.TryParse(item.Attribute(ReferenceTag).Value, out result);
            Reference = result;

            NameContainer.Load(item.Element("short_names"));

            return this;
        }
    }
}
