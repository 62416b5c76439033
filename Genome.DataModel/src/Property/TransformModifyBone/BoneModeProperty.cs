/*
 * Holds a BoneMode and offers the enum's values as the list the base EnumerationProperty shows,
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
    /// How a bone transform is applied, chosen from the BoneMode values.
    /// </summary>
    public sealed class BoneModeProperty : EnumerationProperty
    {
        public BoneModeProperty(Entity owner)
            : base(owner, (string)null)
        {
        }

        public BoneModeProperty(Entity owner, string name)
            : base(owner, name)
        {
        }

        private BoneModeProperty(Entity owner, BoneModeProperty other)
            : base(owner, other)
        {
            Value = other.Value;
        }

        public BoneMode Value { get; set; }

        /// <summary>
        /// Static, so the item list is built once, when the type is first used, and shared by every
        /// instance.
        /// </summary>
        private static readonly Item[] items = EnumItems(typeof(BoneMode));

        public override Item[] Items => items;

        protected override object SelectedValue => Value;

        public override BelraLor.Property.Property Clone(Entity owner)
        {
            return new BoneModeProperty(owner, this);
        }

        public override void Clear()
        {
            base.Clear();
            // Clear resets the value to Ignore, while a new instance starts at the enum's zero
            // value.
            Value = BoneMode.Ignore;
        }

        public override BelraLor.Property.Property Load(XElement item)
        {
            base.Load(item);
            var valueAttribute = item.Attribute(ValueTag);
            if (valueAttribute != null)
            {
                // The parse ignores letter case and also accepts a numeric string; an unknown name
                // throws ArgumentException.
                Value = (BoneMode)Enum.Parse(typeof(BoneMode), valueAttribute.Value, true);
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
