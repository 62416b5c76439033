/*
 * Holds a reference to an uncategorized short name by its name alone, as a ShortNameReference.
 * Items builds the choice list from ShortNameListManager.Instance.UncategorizedNames each time it
 * is read. Load and Save use only the name text in the ValueTag attribute, so a loaded reference
 * is not checked against that list.
 */
using System.Linq;
using System.Xml.Linq;
using BelraLor.Property;
using Genome.DataModel.ShortNames;

namespace Genome.DataModel.Property
{
    /// <summary>
    /// A reference by name to an uncategorized short name; saved as the name.
    /// </summary>
    public sealed class ShortNameReferenceProperty : EnumerationProperty
    {
        public ShortNameReferenceProperty(Entity owner)
            : base(owner, (string)null)
        {
        }

        public ShortNameReferenceProperty(Entity owner, string name)
            : base(owner, name)
        {
        }

        private ShortNameReferenceProperty(Entity owner, ShortNameReferenceProperty other)
            : base(owner, other)
        {
            Value = other.Value;
        }

        /// <summary>
        /// Defaults to ShortNameReference.None, which is the same value Clear sets.
        /// </summary>
        public ShortNameReference Value { get; set; } = ShortNameReference.None;

        /// <summary>
        /// ShortNameReference.None first, then the uncategorized names by name.
        /// </summary>
        public override Item[] Items =>
            new[] { ShortNameReference.None }.Concat(ShortNameListManager.Instance.UncategorizedNames.OrderBy(name => name.Name))
                .Select(name => new Item(name.Name, name)).ToArray();

        protected override object SelectedValue => Value;

        public override BelraLor.Property.Property Clone(Entity owner)
        {
            return new ShortNameReferenceProperty(owner, this);
        }

        public override void Clear()
        {
            base.Clear();
            Value = ShortNameReference.None;
        }

        public override BelraLor.Property.Property Load(XElement item)
        {
            base.Load(item);
            var valueAttribute = item.Attribute(ValueTag);
            if (valueAttribute != null)
            {
                // A new reference is built from whatever text is stored, so a name that is no
                // longer in the list still loads. A missing attribute keeps the current Value.
                Value = new ShortNameReference(valueAttribute.Value);
            }
            return this;
        }

        public override XElement Save()
        {
            var element = base.Save();
            // Writes Value.Name, the same text that Load passes back to the ShortNameReference
            // constructor.
            element.Add(new XAttribute(ValueTag, Value.Name));
            return element;
        }
    }
}
