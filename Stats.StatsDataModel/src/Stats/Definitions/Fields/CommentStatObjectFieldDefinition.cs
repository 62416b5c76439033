/*
 * Field definition recorded under the type name "Comment"; Create makes a CommentStatObjectField
 * for this definition and attaches it to the given owner container.
 */
using Stats.StatsDataModel.Attributes;
using Stats.StatsDataModel.Stats.Fields;
namespace Stats.StatsDataModel.Stats.Definitions.Fields {
    [FieldTypeName("Comment")]
    public sealed class CommentStatObjectFieldDefinition : StatObjectFieldDefinition {

        public override StatObjectField Create(StatObjectFieldContainer owner) {
            return new CommentStatObjectField(this) { Owner = owner };
        }
    }
}
