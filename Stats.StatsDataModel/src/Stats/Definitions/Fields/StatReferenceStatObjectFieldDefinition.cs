/*
 * Field definition recorded under the type name "StatReference"; Create makes a
 * StatReferenceStatObjectField for this definition and attaches it to the given owner container.
 */
using Stats.StatsDataModel.Attributes;
using Stats.StatsDataModel.Stats.Fields;
namespace Stats.StatsDataModel.Stats.Definitions.Fields {
    /// <summary>
    /// A field naming another stat object.
    /// </summary>
    [FieldTypeName("StatReference")]
    public sealed class StatReferenceStatObjectFieldDefinition : StatObjectFieldDefinition {

        public override StatObjectField Create(StatObjectFieldContainer owner) {
            return new StatReferenceStatObjectField(this) { Owner = owner };
        }
    }
}
