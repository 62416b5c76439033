/*
 * Field definition recorded under the type name "String"; Create makes a StringStatObjectField for
 * this definition and attaches it to the given owner container.
 */
using Stats.StatsDataModel.Attributes;
using Stats.StatsDataModel.Stats.Fields;
namespace Stats.StatsDataModel.Stats.Definitions.Fields {
    [FieldTypeName("String")]
    public sealed class StringStatObjectFieldDefinition : StatObjectFieldDefinition {

        public override StatObjectField Create(StatObjectFieldContainer owner) {
            return new StringStatObjectField(this) { Owner = owner };
        }
    }
}
