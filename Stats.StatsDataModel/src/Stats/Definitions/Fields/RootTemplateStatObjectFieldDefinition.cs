/*
 * Defines the RootTemplate field type: Create returns a RootTemplateStatObjectField bound to this
 * definition and the given owner, and DefaultFieldLength is overridden to a fixed 250.
 */
using Stats.StatsDataModel.Attributes;
using Stats.StatsDataModel.Stats.Fields;
namespace Stats.StatsDataModel.Stats.Definitions.Fields {
    [FieldTypeName("RootTemplate")]
    public sealed class RootTemplateStatObjectFieldDefinition : StatObjectFieldDefinition {

        public override int DefaultFieldLength { get { return 250; } }

        public override StatObjectField Create(StatObjectFieldContainer owner) {
            return new RootTemplateStatObjectField(this) { Owner = owner };
        }
    }
}
