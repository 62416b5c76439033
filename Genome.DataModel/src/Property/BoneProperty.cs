/*
 * Stores a bone name as a plain string and round-trips it through the ValueTag attribute, on top
 * of what the base Property reads and writes. Clone copies the name onto a new owner, and both a
 * new instance and Clear leave it empty.
 */
using System;
using System.Xml.Linq;
using BelraLor.Property;

namespace Genome.DataModel.Property
{
    /// <summary>
    /// Name of a skeleton bone.
    /// </summary>
    public sealed class BoneProperty : BelraLor.Property.Property
    {
        public BoneProperty(Entity owner)
            : base(owner, (string)null)
        {
        }

        public BoneProperty(Entity owner, string name)
            : base(owner, name)
        {
        }

        private BoneProperty(Entity owner, BoneProperty other)
            : base(owner, other)
        {
            Value = other.Value;
        }

        public string Value { get; set; } = string.Empty;

        public override string ValueAsString => Value;

        public override BelraLor.Property.Property Clone(Entity owner)
        {
            return new BoneProperty(owner, this);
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
                // When the attribute is missing, the current value is kept instead of cleared, so
                // loading into a used instance can carry an old bone name over.
                Value = valueAttribute.Value;
            }
            return this;
        }

        public override XElement Save()
        {
            var element = base.Save();
            // A null Value is written as an empty string, so a saved element always has the
            // attribute.
            element.Add(new XAttribute(ValueTag, Value ?? string.Empty));
            return element;
        }
    }
}
