/*
 * Returns the string field's value wrapped in double quotes, or null when the field has no
 * content. Only the quoted value is produced, with no tag.
 */
using BelraLor.Attributes;
using Stats.StatsDataModel.Stats.Fields;

namespace Stats.StatsCompiler.Field.TreasureGroup
{
	[ModelType(typeof(StringStatObjectField))]
	public sealed class StringTreasureGroupFieldCompiler : TreasureGroupFieldCompiler
	{
		public StringTreasureGroupFieldCompiler(StatObjectField field)
			: base(field)
		{}

		public override string GetCompiledString()
		{
			if (Field.IsContentEmpty)
				return null;

			var stringField = (StringStatObjectField) Field;
			return string.Format("\"{0}\"", stringField.Value);
		}
	}
}
