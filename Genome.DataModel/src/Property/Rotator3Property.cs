/*
 * Stores a Rotator3 and hands it to the base TripletProperty as a Triplet, so the base class works
 * with its three components. Display, load and save all format and parse the rotator with
 * GlobalizationHelper.NumberFormatInfo, so the saved text reads back unchanged. Clear and a new
 * instance both give Rotator3.Zero.
 */
using System;
using System.Xml.Linq;
using BelraLor;
using BelraLor.Helpers;
using BelraLor.Property;

namespace Genome.DataModel.Property
{
    /// <summary>
    /// Rotator3 (pitch, yaw, roll) value of an entity.
    /// </summary>
    public sealed class Rotator3Property : TripletProperty
    {
        public Rotator3Property(Entity owner)
            : base(owner, (string)null)
        {
        }

        public Rotator3Property(Entity owner, string name)
            : base(owner, name)
        {
        }

        private Rotator3Property(Entity owner, Rotator3Property other)
            : base(owner, other)
        {
            // The copy takes the source's value through Clone, unlike the scalar properties, which
            // assign it directly.
            Value = other.Value.Clone();
        }

        public Rotator3 Value { get; set; } = Rotator3.Zero;

        /// <summary>
        /// Returns the same object as Value, with no conversion.
        /// </summary>
        public override Triplet TripletValue => Value;

        public override string ValueAsString => Value.ToString(GlobalizationHelper.NumberFormatInfo);

        public override BelraLor.Property.Property Clone(Entity owner)
        {
            return new Rotator3Property(owner, this);
        }

        public override void Clear()
        {
            base.Clear();
            Value = Rotator3.Zero;
        }

        public override BelraLor.Property.Property Load(XElement item)
        {
            base.Load(item);
            var valueAttribute = item.Attribute(ValueTag);
            if (valueAttribute != null)
            {
                // The text must be in the form ToString writes with the same format info.
                Value = Rotator3.Parse(valueAttribute.Value, GlobalizationHelper.NumberFormatInfo);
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
