/*
 * One value of a list, read from and written to an item element with value and index attributes.
 * Init links it to the container that owns it, and Load fills Value and Index but does not set the
 * owner.
 */
using System;
using System.IO;
using System.Xml.Linq;

namespace Stats.StatsDataModel.Stats.Types.Enumeration
{
    /// <summary>
    /// One value of an enumeration. Index is its position in the owner's item list.
    /// </summary>
    public sealed class EnumerationItem
    {
        public static readonly string Tag = "item";
        private static readonly string valueTag = "value";
        private static readonly string indexTag = "index";

        /// <summary>
        /// The id is fresh for every instance and not part of the XML, so a reloaded item gets a
        /// new id.
        /// </summary>
        public Guid Id { get; set; } = Guid.NewGuid();

        public string Value { get; set; } = string.Empty;

        public int Index { get; set; }

        public EnumerationItemContainer Owner { get; set; }

        public void Init(EnumerationItemContainer owner)
        {
            Owner = owner;
        }

        public EnumerationItem Load(XElement item)
        {
            if (item == null) throw new ArgumentNullException(nameof(item));
            if (item.Name != Tag) throw new InvalidDataException("Cannot load enumeration item because item is invalid");

            var value = item.Attribute(valueTag);
            if (value == null) throw new InvalidDataException("Cannot load enumeration item because value attribute is missing");
            Value = value.Value;

            int index;
            var indexAttribute = item.Attribute(indexTag);
            // The index is optional: absent or unparseable text keeps the current Index. The value
            // attribute, by contrast, is mandatory.
            if (indexAttribute != null && int.TryParse(indexAttribute.Value, out index))
            {
                Index = index;
            }
            return this;
        }

        public XElement Save()
        {
            // A null Value is written as an empty attribute, and ToString returns Value for
            // display.
            return new XElement(Tag, new XAttribute(valueTag, Value ?? string.Empty), new XAttribute(indexTag, Index));
        }

        public override string ToString()
        {
            return Value;
        }
    }
}
