/*
 * Stores a bool and round-trips it through the ValueTag attribute, on top of what the base
 * Property reads and writes. Clone copies the flag to a new owner, and a new instance and Clear
 * both give false.
 */
using System;
using System.Xml.Linq;
using BelraLor.Property;

namespace Genome.DataModel.Property
{
    /// <summary>
    /// Boolean value of an entity.
    /// </summary>
    public sealed class BooleanProperty : BelraLor.Property.Property
    {
        public BooleanProperty(Entity owner)
            : base(owner, (string)null)
        {
        }

        public BooleanProperty(Entity owner, string name)
            : base(owner, name)
        {
        }

        private BooleanProperty(Entity owner, BooleanProperty other)
            : base(owner, other)
        {
            Value = other.Value;
        }

        public bool Value { get; set; }

        public override string ValueAsString => Value.ToString();

        public override BelraLor.Property.Property Clone(Entity owner)
        {
            return new BooleanProperty(owner, this);
        }

        public override void Clear()
        {
            base.Clear();
            Value = false;
        }

        public override BelraLor.Property.Property Load(XElement item)
        {
            base.Load(item);
            var valueAttribute = item.Attribute(ValueTag);
            if (valueAttribute != null)
            {
                // bool.Parse accepts only True or False, in any letter case and with surrounding
                // white space; any other text throws FormatException.
                Value = bool.Parse(valueAttribute.Value);
            }
            return this;
        }

        public override XElement Save()
        {
            var element = base.Save();
            // bool.ToString writes True or False, which bool.Parse reads back on load.
            element.Add(new XAttribute(ValueTag, Value.ToString()));
            return element;
        }
    }
}
