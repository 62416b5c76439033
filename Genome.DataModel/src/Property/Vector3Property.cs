/*
 * Stores one entity's Vector3 value and saves it as a single XML attribute whose text goes through
 * GlobalizationHelper.NumberFormatInfo in both directions, so Save's output parses back in Load
 * whatever the machine's culture. Clone builds a new instance for another owner through the
 * private copying constructor. Clear restores Vector3.Zero after the base has cleared its own
 * part.
 */
using System;
using System.Xml.Linq;
using BelraLor;
using BelraLor.Helpers;
using BelraLor.Property;

namespace Genome.DataModel.Property
{
    /// <summary>
    /// Vector3 value of an entity.
    /// </summary>
    public sealed class Vector3Property : TripletProperty
    {
        public Vector3Property(Entity owner)
            : base(owner, (string)null)
        {
        }

        public Vector3Property(Entity owner, string name)
            : base(owner, name)
        {
        }

        private Vector3Property(Entity owner, Vector3Property other)
            : base(owner, other)
        {
            Value = other.Value.Clone();
        }

        public Vector3 Value { get; set; } = Vector3.Zero;

        public override Triplet TripletValue => Value;

        public override string ValueAsString => Value.ToString(GlobalizationHelper.NumberFormatInfo);

        public override BelraLor.Property.Property Clone(Entity owner)
        {
            return new Vector3Property(owner, this);
        }

        public override void Clear()
        {
            base.Clear();
            Value = Vector3.Zero;
        }

        public override BelraLor.Property.Property Load(XElement item)
        {
            base.Load(item);
            var valueAttribute = item.Attribute(ValueTag);
            // A missing value attribute leaves Value unchanged, so a fresh property loaded from
            // such an element keeps Vector3.Zero.
            if (valueAttribute != null)
            {
                Value = Vector3.Parse(valueAttribute.Value, GlobalizationHelper.NumberFormatInfo);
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
