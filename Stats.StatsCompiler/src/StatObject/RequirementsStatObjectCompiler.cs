/*
 * Writes one requirement line that pairs the object's name with the value of its Requirements
 * field, for example requirement "Name","Value". Both fields are fetched with the indexer rather
 * than TryGetValue.
 */
using System.IO;

using Stats.StatsCompiler.Attributes;
using Stats.StatsDataModel.Stats.Fields;
using Stats.StatsDataModel.Stats.Object;

namespace Stats.StatsCompiler.StatObject
{
    [ExportTypeName("Requirements")]
    public sealed class RequirementsStatObjectCompiler : StatObjectCompiler
    {
        #region Constructors and Destructors

        private const string Tag = "requirement";

        private const string valueFieldName = "Requirements";

        public RequirementsStatObjectCompiler(Stats.StatsDataModel.Stats.Object.StatObject statObject) : base(statObject)
        {
        }

        #endregion

        #region Public Methods and Operators

        public override void Compile(StreamWriter streamWriter)
        {
            NameStatObjectField nameItem = statObject.Container.Items["Name"] as NameStatObjectField;
            StatObjectField requirementsField = statObject.Container.Items[valueFieldName];

            // Both values are quoted and joined by a comma with no space. No sub-stat or
            // empty-content check applies here, so every object produces exactly one line.
            streamWriter.WriteLine(string.Format("{0} \"{1}\",\"{2}\"", Tag, nameItem.StatObjectName, requirementsField.ValueAsString));
        }

        #endregion
    }
}
