/*
 * Stores a FixedString and round-trips its inner string through the ValueTag attribute, on top of
 * what the base Property reads and writes. Clone copies the value to a new owner, and Clear sets
 * FixedString.Empty.
 */
using System;
using System.Xml.Linq;
using BelraLor;
using BelraLor.Property;

namespace Genome.DataModel.Property
{
    /// <summary>
    /// Fixed string value of an entity.
    /// </summary>
    public sealed class FixedStringProperty : BelraLor.Property.Property
    {
        public FixedStringProperty(Entity owner)
            : base(owner, (string)null)
        {
        }

        public FixedStringProperty(Entity owner, string name)
            : base(owner, name)
        {
        }

        private FixedStringProperty(Entity owner, FixedStringProperty other)
            : base(owner, other)
        {
            Value = other.Value;
        }

        /// <summary>
        /// Has no initializer, unlike the string properties, so its starting value is the type's
        /// default until Clear or Load sets it.
        /// </summary>
        public FixedString Value { get; set; }

        /// <summary>
        /// A null inner string is shown as empty.
        /// </summary>
        public override string ValueAsString => Value.Value ?? string.Empty;

        public override BelraLor.Property.Property Clone(Entity owner)
        {
            return new FixedStringProperty(owner, this);
        }

        public override void Clear()
        {
            base.Clear();
            Value = FixedString.Empty;
        }

        public override BelraLor.Property.Property Load(XElement item)
        {
            base.Load(item);
            var valueAttribute = item.Attribute(ValueTag);
            if (valueAttribute != null)
            {
                // The attribute text is wrapped in a new FixedString. When the attribute is
                // missing, the current value is kept.
                Value = new FixedString(valueAttribute.Value);
            }
            return this;
        }

        public override XElement Save()
        {
            var element = base.Save();
            // A null inner string is saved as an empty attribute.
            element.Add(new XAttribute(ValueTag, Value.Value ?? string.Empty));
            return element;
        }
    }
}
