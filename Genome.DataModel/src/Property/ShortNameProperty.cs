/*
 * Holds an animation sequence as a ShortName picked from the short name list that
 * ShortNameListManager.Instance holds. Items builds the choice list from that manager each time it
 * is read. Save writes the short name's Guid Id, and Load resolves that Id back through the same
 * manager's GetShortName.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using BelraLor.Property;
using Genome.DataModel.ShortNames;

namespace Genome.DataModel.Property
{
    /// <summary>
    /// An animation sequence, chosen from the short name list; saved as the short name Id.
    /// </summary>
    public sealed class ShortNameProperty : EnumerationProperty
    {
        public ShortNameProperty(Entity owner)
            : base(owner, (string)null)
        {
        }

        public ShortNameProperty(Entity owner, string name)
            : base(owner, name)
        {
        }

        private ShortNameProperty(Entity owner, ShortNameProperty other)
            : base(owner, other)
        {
            Value = other.Value;
        }

        /// <summary>
        /// Starts as ShortName.None, the same value that Clear restores, so a new property and a
        /// cleared one hold the same value.
        /// </summary>
        public ShortName Value { get; set; } = ShortName.None;

        /// <summary>
        /// ShortName.None first, then the known short names by full name.
        /// </summary>
        public override Item[] Items =>
            new[] { ShortName.None }.Concat(ShortNameListManager.Instance.Names.OrderBy(name => name.FullName))
                .Select(name => new Item(name.FullName, name)).ToArray();

        protected override object SelectedValue => Value;

        public override BelraLor.Property.Property Clone(Entity owner)
        {
            return new ShortNameProperty(owner, this);
        }

        public override void Clear()
        {
            base.Clear();
            Value = ShortName.None;
        }

        public override BelraLor.Property.Property Load(XElement item)
        {
            base.Load(item);
            var valueAttribute = item.Attribute(ValueTag);
            if (valueAttribute != null)
            {
                // Guid.Parse throws FormatException when the text is not a Guid. An absent
                // attribute keeps the current Value.
                Value = ShortNameListManager.Instance.GetShortName(Guid.Parse(valueAttribute.Value));
            }
            return this;
        }

        public override XElement Save()
        {
            var element = base.Save();
            // The Id is saved rather than the full name, so the Guid lookup in Load finds the same
            // entry.
            element.Add(new XAttribute(ValueTag, Value.Id.ToString()));
            return element;
        }
    }
}
