/*
 * Field definition recorded under the type name "BaseClass"; Create makes a
 * BaseClassStatObjectField for this definition and attaches it to the given owner container.
 */
using Stats.StatsDataModel.Attributes;
using Stats.StatsDataModel.Stats.Fields;
namespace Stats.StatsDataModel.Stats.Definitions.Fields {
    [FieldTypeName("BaseClass")]
    public sealed class BaseClassStatObjectFieldDefinition : StatObjectFieldDefinition {

        public override StatObjectField Create(StatObjectFieldContainer owner) {
            return new BaseClassStatObjectField(this) { Owner = owner };
        }
    }
}
