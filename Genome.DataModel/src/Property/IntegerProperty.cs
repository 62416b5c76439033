/*
 * Stores an int and formats and parses it with GlobalizationHelper.NumberFormatInfo for display,
 * load and save. Because every path uses that one format, saved files do not depend on the current
 * culture. Clone copies the value to a new owner, and Clear resets it to 0.
 */
using System;
using System.Xml.Linq;
using BelraLor.Helpers;
using BelraLor.Property;

namespace Genome.DataModel.Property
{
    /// <summary>
    /// Integer value of an entity.
    /// </summary>
    public sealed class IntegerProperty : BelraLor.Property.Property
    {
        public IntegerProperty(Entity owner)
            : base(owner, (string)null)
        {
        }

        public IntegerProperty(Entity owner, string name)
            : base(owner, name)
        {
        }

        private IntegerProperty(Entity owner, IntegerProperty other)
            : base(owner, other)
        {
            Value = other.Value;
        }

        public int Value { get; set; }

        public override string ValueAsString => Value.ToString(GlobalizationHelper.NumberFormatInfo);

        public override BelraLor.Property.Property Clone(Entity owner)
        {
            return new IntegerProperty(owner, this);
        }

        public override void Clear()
        {
            base.Clear();
            Value = 0;
        }

        public override BelraLor.Property.Property Load(XElement item)
        {
            base.Load(item);
            var valueAttribute = item.Attribute(ValueTag);
            if (valueAttribute != null)
            {
                // int.Parse throws FormatException on text that is not a whole number and
                // OverflowException outside the int range. For example, "2147483648" is one past
                // int.MaxValue and fails.
                Value = int.Parse(valueAttribute.Value, GlobalizationHelper.NumberFormatInfo);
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
