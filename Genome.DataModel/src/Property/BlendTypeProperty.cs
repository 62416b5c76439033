/*
 * Stores one BlendType choice for an owning entity and offers it to the base enumeration property
 * through a fixed item list and SelectedValue. Load and Save round-trip the value as the enum
 * member's name in the ValueTag attribute, after the base class has handled its own part of the
 * element.
 */
using System;
using System.Xml.Linq;
using BelraLor.Property;

namespace Genome.DataModel.Property
{
    /// <summary>
    /// Blend type of a blend, chosen from the BlendType values.
    /// </summary>
    public sealed class BlendTypeProperty : EnumerationProperty
    {
        public BlendTypeProperty(Entity owner)
            : base(owner, (string)null)
        {
        }

        public BlendTypeProperty(Entity owner, string name)
            : base(owner, name)
        {
        }

        private BlendTypeProperty(Entity owner, BlendTypeProperty other)
            : base(owner, other)
        {
            Value = other.Value;
        }

        public BlendType Value { get; set; }

        /// <summary>
        /// Built once from the BlendType enum and shared by every instance, because the set of
        /// choices never changes.
        /// </summary>
        private static readonly Item[] items = EnumItems(typeof(BlendType));

        public override Item[] Items => items;

        protected override object SelectedValue => Value;

        public override BelraLor.Property.Property Clone(Entity owner)
        {
            return new BlendTypeProperty(owner, this);
        }

        public override void Clear()
        {
            base.Clear();
            // Clear sets Linear explicitly rather than relying on the value the property started
            // with.
            Value = BlendType.Linear;
        }

        public override BelraLor.Property.Property Load(XElement item)
        {
            base.Load(item);
            var valueAttribute = item.Attribute(ValueTag);
            if (valueAttribute != null)
            {
                // Parsing ignores case, so "linear" and "Linear" both load. An unknown name
                // throws, and a missing attribute leaves Value unchanged.
                Value = (BlendType)Enum.Parse(typeof(BlendType), valueAttribute.Value, true);
            }
            return this;
        }

        public override XElement Save()
        {
            var element = base.Save();
            element.Add(new XAttribute(ValueTag, Value.ToString()));
            return element;
        }
    }
}
