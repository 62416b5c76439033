/*
 * Writes a delta modifier. For an object that is not a sub-stat, it writes each non-internal field
 * that has no export type, through DeltaModifierFieldCompiler. Any object, sub-stat or not, then
 * gets a boost line when its Boost field exists and is not empty.
 */
using System.Linq;
using Stats.StatsCompiler.Field;
using Stats.StatsCompiler.Field.DeltaModifier;
using Stats.StatsDataModel.Stats.Fields;
using Stats.StatsDataModel.Stats.Object;
using System.IO;
using Stats.StatsCompiler.Attributes;

namespace Stats.StatsCompiler.StatObject
{
	[ExportTypeName("DeltaModifier")]
	public sealed class DeltaModifierStatObjectCompiler : StatObjectCompiler
	{
		#region Constants

		private const string BoostTag = "new boost";
		private const string BoostFieldName = "Boost";
		private const string MultiplierFieldName = "Multiplier";

		#endregion

		public DeltaModifierStatObjectCompiler(StatsDataModel.Stats.Object.StatObject statObject) : base(statObject)
		{
		}

		public override void Compile(StreamWriter streamWriter)
		{
			if(!statObject.IsSubStat)
			{
				// These fields are not sorted here, so they are written in the order
				// NonInternalItems yields them.
				var statObjectFieldList = statObject.Container.NonInternalItems
													.Where(field => string.IsNullOrEmpty(field.StatObjectFieldDefinition.ExportType))
													.ToList();

                statObjectFieldList.ForEach(field =>
                {
                    var fieldCompiler = StatObjectFieldCompilerFactory<DeltaModifierFieldCompiler>.Create(field);
                    fieldCompiler.Compile(streamWriter);
                });
}

			StatObjectField boostField;
			if(statObject.Container.Items.TryGetValue(BoostFieldName, out boostField) && !boostField.IsContentEmpty)
			{
				// Multiplier is read with the indexer, so it must exist whenever Boost is set. If
				// it is not an IntegerStatObjectField, the null-conditional writes nothing after
				// the comma, giving for example new boost "X",.
				var multiplierField = statObject.Container.Items[MultiplierFieldName] as IntegerStatObjectField;
				// Boost must be a StringStatObjectField for this cast to succeed.
				streamWriter.WriteLine(string.Format("{0} \"{1}\",{2}", BoostTag, ((StringStatObjectField) boostField).Value, multiplierField?.Value));
			}
		}
	}
}
