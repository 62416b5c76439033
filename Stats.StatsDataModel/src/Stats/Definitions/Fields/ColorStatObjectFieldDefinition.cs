/*
 * Field definition recorded under the type name "Color"; Create makes a ColorStatObjectField for
 * this definition and attaches it to the given owner container.
 */
using Stats.StatsDataModel.Attributes;
using Stats.StatsDataModel.Stats.Fields;
namespace Stats.StatsDataModel.Stats.Definitions.Fields {
    [FieldTypeName("Color")]
    public sealed class ColorStatObjectFieldDefinition : StatObjectFieldDefinition {

        public override StatObjectField Create(StatObjectFieldContainer owner) {
            return new ColorStatObjectField(this) { Owner = owner };
        }
    }
}
