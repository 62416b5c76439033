/*
 * Stores a float and formats and parses it with GlobalizationHelper.NumberFormatInfo for display,
 * load and save alike. Because every path uses that one format, saved text reads back the same way
 * whatever the machine's current culture. Clone copies the value to a new owner, and Clear resets
 * it to 0.
 */
using System;
using System.Xml.Linq;
using BelraLor.Helpers;
using BelraLor.Property;

namespace Genome.DataModel.Property
{
    /// <summary>
    /// Float value of an entity.
    /// </summary>
    public sealed class FloatProperty : BelraLor.Property.Property
    {
        public FloatProperty(Entity owner)
            : base(owner, (string)null)
        {
        }

        public FloatProperty(Entity owner, string name)
            : base(owner, name)
        {
        }

        private FloatProperty(Entity owner, FloatProperty other)
            : base(owner, other)
        {
            Value = other.Value;
        }

        public float Value { get; set; }

        public override string ValueAsString => Value.ToString(GlobalizationHelper.NumberFormatInfo);

        public override BelraLor.Property.Property Clone(Entity owner)
        {
            return new FloatProperty(owner, this);
        }

        public override void Clear()
        {
            base.Clear();
            Value = 0f;
        }

        public override BelraLor.Property.Property Load(XElement item)
        {
            base.Load(item);
            var valueAttribute = item.Attribute(ValueTag);
            if (valueAttribute != null)
            {
                // Uses the same format info as Save. float.Parse throws FormatException on empty
                // or malformed text.
                Value = float.Parse(valueAttribute.Value, GlobalizationHelper.NumberFormatInfo);
            }
            return this;
        }

        public override XElement Save()
        {
            var element = base.Save();
            element.Add(new XAttribute(ValueTag, Value.ToString(GlobalizationHelper.NumberFormatInfo)));
            return element;
        }
    }
}
