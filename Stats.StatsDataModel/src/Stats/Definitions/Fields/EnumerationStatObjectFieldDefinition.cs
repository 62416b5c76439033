/*
 * Defines a stat field whose value comes from a named enumeration. Load reads the base attributes,
 * then looks up enumeration_type_name among the enumerations already held by EnumerationManager,
 * so those enumerations must be loaded first. Save writes that name back, and Create builds an
 * EnumerationStatObjectField tied to this definition.
 */
using Stats.StatsDataModel.Attributes;
using Stats.StatsDataModel.Stats.Fields;
using Stats.StatsDataModel.Stats.Types.Enumeration;
using System;
using System.IO;
using System.Xml.Linq;
namespace Stats.StatsDataModel.Stats.Definitions.Fields {
    [FieldTypeName("Enumeration")]
    public sealed class EnumerationStatObjectFieldDefinition : StatObjectFieldDefinition {
        public override StatObjectFieldDefinition Load(XElement item) {
            base.Load(item);
            XAttribute at = item.Attribute(enumerationTypeNameTag);
            if (at == null)
                throw new InvalidDataException("Cannot load stat field definition because name enumeration attribute is missing");
            Enumeration tempEnumeration;
            // If the name is not found, Load throws instead of leaving Enumeration null, so every
            // successful Load ends with Enumeration set.
            if (EnumerationManager.Instance.Enumerations.Enumerations.TryGetValue(at.Value, out tempEnumeration))
                this.Enumeration = tempEnumeration;
            else
                throw new InvalidDataException("Cannot load stat field definition because name enumeration attribute is invalid");
            return this;
        }

        public override XElement Save() {
            XElement result = base.Save();
            // Needs Enumeration to be set, as Load ensures; the name written here is the key Load
            // later looks up.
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
            return new EnumerationStatObjectField(this) { Owner = owner };
        }

        static readonly String enumerationTypeNameTag = "enumeration_type_name";
    }
}
