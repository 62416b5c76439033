/*
 * Field definition recorded under the type name "Name"; Create makes a NameStatObjectField for
 * this definition and attaches it to the given owner container.
 */
using Stats.StatsDataModel.Attributes;
using Stats.StatsDataModel.Stats.Fields;
namespace Stats.StatsDataModel.Stats.Definitions.Fields {
    [FieldTypeName("Name")]
    public sealed class NameStatObjectFieldDefinition : StatObjectFieldDefinition {

        public override StatObjectField Create(StatObjectFieldContainer owner) {
            return new NameStatObjectField(this) { Owner = owner };
        }
    }
}
