/*
 * Field definition for a list of items of one enumeration. Beyond the base attributes, it stores
 * the enumeration's name in enumeration_type_name and looks it up in EnumerationManager when
 * loading.
 */
using Stats.StatsDataModel.Attributes;
using Stats.StatsDataModel.Stats.Fields;
using Stats.StatsDataModel.Stats.Types.Enumeration;
using System;
using System.IO;
using System.Xml.Linq;
namespace Stats.StatsDataModel.Stats.Definitions.Fields {
    /// <summary>
    /// A field holding several items of one enumeration; the enumeration is resolved by name like
    /// the single-item definition.
    /// </summary>
    [FieldTypeName("EnumerationList")]
    public sealed class EnumerationListStatObjectFieldDefinition : StatObjectFieldDefinition {
        public override StatObjectFieldDefinition Load(XElement item) {
            // base.Load calls the overridden Clear first, so Enumeration is null until the lookup
            // below succeeds, and stays null when loading throws.
            base.Load(item);
            XAttribute at = item.Attribute(enumerationTypeNameTag);
            if (at == null)
                throw new InvalidDataException("Cannot load stat field definition because name enumeration attribute is missing");
            Enumeration tempEnumeration;
            // The named enumeration must already be registered with EnumerationManager; an unknown
            // name throws rather than leaving the field without an enumeration.
            if (EnumerationManager.Instance.Enumerations.Enumerations.TryGetValue(at.Value, out tempEnumeration))
                this.Enumeration = tempEnumeration;
            else
                throw new InvalidDataException("Cannot load stat field definition because name enumeration attribute is invalid");
            return this;
        }

        public override XElement Save() {
            XElement result = base.Save();
            // Enumeration must be set before saving, since its Name is written.
            result.Add(new XAttribute(enumerationTypeNameTag, this.Enumeration.Name));
            return result;
        }
        protected override void Clear() {
            base.Clear();
            this.Enumeration = null;
        }

        public Enumeration Enumeration {
            get;set;
        }
        public override StatObjectField Create(StatObjectFieldContainer owner) {
            return new EnumerationListStatObjectField(this) { Owner = owner };
        }

        static readonly String enumerationTypeNameTag = "enumeration_type_name";
    }
}
