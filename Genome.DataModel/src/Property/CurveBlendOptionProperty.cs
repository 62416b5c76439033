/*
 * Holds a CurveBlendOption and offers the enum's values as the list the base EnumerationProperty
 * shows, built once and shared by all instances. SelectedValue hands the current value to the base
 * class, and XML stores the value's name in the ValueTag attribute.
 */
using System;
using System.Xml.Linq;
using BelraLor.Property;

namespace Genome.DataModel.Property
{
    /// <summary>
    /// Curve blend option, chosen from the CurveBlendOption values.
    /// </summary>
    public sealed class CurveBlendOptionProperty : EnumerationProperty
    {
        public CurveBlendOptionProperty(Entity owner)
            : base(owner, (string)null)
        {
        }

        public CurveBlendOptionProperty(Entity owner, string name)
            : base(owner, name)
        {
        }

        private CurveBlendOptionProperty(Entity owner, CurveBlendOptionProperty other)
            : base(owner, other)
        {
            Value = other.Value;
        }

        public CurveBlendOption Value { get; set; }

        /// <summary>
        /// Static, so the item list is built once, when the type is first used, and shared by every
        /// instance.
        /// </summary>
        private static readonly Item[] items = EnumItems(typeof(CurveBlendOption));

        public override Item[] Items => items;

        protected override object SelectedValue => Value;

        public override BelraLor.Property.Property Clone(Entity owner)
        {
            return new CurveBlendOptionProperty(owner, this);
        }

        public override void Clear()
        {
            base.Clear();
            // Clear resets the value to MaxWeight, while a new instance starts at the enum's zero
            // value.
            Value = CurveBlendOption.MaxWeight;
        }

        public override BelraLor.Property.Property Load(XElement item)
        {
            base.Load(item);
            var valueAttribute = item.Attribute(ValueTag);
            if (valueAttribute != null)
            {
                // The parse ignores letter case, so "maxweight" loads as MaxWeight. Enum.Parse
                // also accepts a numeric string and throws ArgumentException on an unknown name.
                Value = (CurveBlendOption)Enum.Parse(typeof(CurveBlendOption), valueAttribute.Value, true);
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
