/*
 * Defines the Integer field type: Create returns an IntegerStatObjectField bound to this
 * definition and the given owner, while load and save come from the base class.
 */
using Stats.StatsDataModel.Attributes;
using Stats.StatsDataModel.Stats.Fields;
namespace Stats.StatsDataModel.Stats.Definitions.Fields {
    [FieldTypeName("Integer")]
    public sealed class IntegerStatObjectFieldDefinition : StatObjectFieldDefinition {

        public override StatObjectField Create(StatObjectFieldContainer owner) {
            return new IntegerStatObjectField(this) { Owner = owner };
        }
    }
}
