/*
 * Models one value list, with a name, a position and its items, and maps it to and from an
 * enumeration element. The item container is created in the constructor with this list as its
 * owner, and Init sets the enclosing container. Load reads the name, an optional index and the
 * item list. Save always writes all three.
 */
using System;
using System.IO;
using System.Xml.Linq;

namespace Stats.StatsDataModel.Stats.Types.Enumeration
{
    /// <summary>
    /// A named list of values (a value list of the game's stats).
    /// </summary>
    public sealed class Enumeration
    {
        public static readonly string Tag = "enumeration";
        private static readonly string nameTag = "name";
        private static readonly string indexTag = "index";

        /// <summary>
        /// A new id is made for each instance, and Load and Save neither read nor write it.
        /// </summary>
        public Guid Id { get; set; } = Guid.NewGuid();

        public string Name { get; set; } = string.Empty;

        public int Index { get; set; }

        public EnumerationContainer Owner { get; set; }

        public EnumerationItemContainer Items { get; }

        public Enumeration()
        {
            Items = new EnumerationItemContainer(this);
        }

        public void Init(EnumerationContainer owner)
        {
            Owner = owner;
        }

        public Enumeration Load(XElement item)
        {
            if (item == null) throw new ArgumentNullException(nameof(item));
            if (item.Name != Tag) throw new InvalidDataException("Cannot load enumeration because item is invalid");

            var name = item.Attribute(nameTag);
            if (name == null) throw new InvalidDataException("Cannot load enumeration because name attribute is missing");
            Name = name.Value;

            int index;
            var indexAttribute = item.Attribute(indexTag);
            // A missing or non-numeric index, such as "abc", leaves Index as it was, which is 0
            // for a new instance.
            if (indexAttribute != null && int.TryParse(indexAttribute.Value, out index))
            {
                Index = index;
            }

            var items = item.Element(EnumerationItemContainer.Tag);
            // Without an items element, the current items stay as they are rather than being
            // cleared.
            if (items != null)
            {
                Items.Load(items);
            }
            return this;
        }

        public XElement Save()
        {
            return new XElement(Tag, new XAttribute(nameTag, Name ?? string.Empty), new XAttribute(indexTag, Index), Items.Save());
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
