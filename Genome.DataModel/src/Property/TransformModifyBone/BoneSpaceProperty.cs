/*
 * Holds a BoneSpace and offers the enum's values as the list the base EnumerationProperty shows,
 * built once and shared by all instances. SelectedValue hands the current value to the base class,
 * and XML stores the value's name in the ValueTag attribute. Clone copies the choice to a new
 * owner.
 */
using System;
using System.Xml.Linq;
using BelraLor.Property;

namespace Genome.DataModel.Property.TransformModifyBone
{
    /// <summary>
    /// Space of a bone transform, chosen from the BoneSpace values.
    /// </summary>
    public sealed class BoneSpaceProperty : EnumerationProperty
    {
        public BoneSpaceProperty(Entity owner)
            : base(owner, (string)null)
        {
        }

        public BoneSpaceProperty(Entity owner, string name)
            : base(owner, name)
        {
        }

        private BoneSpaceProperty(Entity owner, BoneSpaceProperty other)
            : base(owner, other)
        {
            Value = other.Value;
        }

        public BoneSpace Value { get; set; }

        /// <summary>
        /// Static, so the item list is built once, when the type is first used, and shared by every
        /// instance.
        /// </summary>
        private static readonly Item[] items = EnumItems(typeof(BoneSpace));

        public override Item[] Items => items;

        protected override object SelectedValue => Value;

        public override BelraLor.Property.Property Clone(Entity owner)
        {
            return new BoneSpaceProperty(owner, this);
        }

        public override void Clear()
        {
            base.Clear();
            // Clear resets the value to WorldSpace, while a new instance starts at the enum's zero
            // value.
            Value = BoneSpace.WorldSpace;
        }

        public override BelraLor.Property.Property Load(XElement item)
        {
            base.Load(item);
            var valueAttribute = item.Attribute(ValueTag);
            if (valueAttribute != null)
            {
                // The parse ignores letter case and also accepts a numeric string; an unknown name
                // throws ArgumentException.
                Value = (BoneSpace)Enum.Parse(typeof(BoneSpace), valueAttribute.Value, true);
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
