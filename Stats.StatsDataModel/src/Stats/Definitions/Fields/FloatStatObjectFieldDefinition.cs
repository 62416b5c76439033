/*
 * Defines the Float field type: Create returns a FloatStatObjectField bound to this definition and
 * the given owner, while load and save come from the base class.
 */
using Stats.StatsDataModel.Attributes;
using Stats.StatsDataModel.Stats.Fields;
namespace Stats.StatsDataModel.Stats.Definitions.Fields {
    [FieldTypeName("Float")]
    public sealed class FloatStatObjectFieldDefinition : StatObjectFieldDefinition {

        public override StatObjectField Create(StatObjectFieldContainer owner) {
            return new FloatStatObjectField(this) { Owner = owner };
        }
    }
}
