/*
 * Stores a plain string and round-trips it through the ValueTag attribute, on top of what the base
 * Property reads and writes. Clone copies it to a new owner, and a new instance and Clear both
 * give an empty string.
 */
using System;
using System.Xml.Linq;
using BelraLor.Property;

namespace Genome.DataModel.Property
{
    /// <summary>
    /// String value of an entity.
    /// </summary>
    public sealed class StringProperty : BelraLor.Property.Property
    {
        public StringProperty(Entity owner)
            : base(owner, (string)null)
        {
        }

        public StringProperty(Entity owner, string name)
            : base(owner, name)
        {
        }

        private StringProperty(Entity owner, StringProperty other)
            : base(owner, other)
        {
            Value = other.Value;
        }

        public string Value { get; set; } = string.Empty;

        public override string ValueAsString => Value;

        public override BelraLor.Property.Property Clone(Entity owner)
        {
            return new StringProperty(owner, this);
        }

        public override void Clear()
        {
            base.Clear();
            Value = string.Empty;
        }

        public override BelraLor.Property.Property Load(XElement item)
        {
            base.Load(item);
            var valueAttribute = item.Attribute(ValueTag);
            if (valueAttribute != null)
            {
                // When the attribute is missing, the current value is kept, so loading into a used
                // instance can leave old text in place.
                Value = valueAttribute.Value;
            }
            return this;
        }

        public override XElement Save()
        {
            var element = base.Save();
            // A null Value is saved as an empty attribute, so Load gives back an empty string, not
            // null.
            element.Add(new XAttribute(ValueTag, Value ?? string.Empty));
            return element;
        }
    }
}
