/*
 * Returns an integer field's value in double quotes, such as "5", or null when the field is empty.
 * This matches the string and name treasure group compilers.
 */
using BelraLor.Attributes;
using Stats.StatsDataModel.Stats.Fields;

namespace Stats.StatsCompiler.Field.TreasureGroup
{
	[ModelType(typeof(IntegerStatObjectField))]
	public sealed class IntegerTreasureGroupFieldCompiler : TreasureGroupFieldCompiler
	{
		public IntegerTreasureGroupFieldCompiler(StatObjectField field)
			: base(field)
		{}

		public override string GetCompiledString()
		{
			if (Field.IsContentEmpty)
				return null;

			var integerField = (IntegerStatObjectField) Field;
			return string.Format("\"{0}\"", integerField.Value);
		}
	}
}
