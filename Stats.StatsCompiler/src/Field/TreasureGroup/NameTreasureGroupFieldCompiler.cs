/*
 * Returns the referenced object's name in double quotes, or null for an empty field. The field's
 * export name is not part of the result.
 */
using BelraLor.Attributes;
using Stats.StatsDataModel.Stats.Fields;

namespace Stats.StatsCompiler.Field.TreasureGroup
{
	[ModelType(typeof(NameStatObjectField))]
	public sealed class NameTreasureGroupFieldCompiler : TreasureGroupFieldCompiler
	{
		public NameTreasureGroupFieldCompiler(StatObjectField field)
			: base(field)
		{}

		public override string GetCompiledString()
		{
			if (Field.IsContentEmpty)
				return null;

			var nameField = (NameStatObjectField) Field;
			return string.Format("\"{0}\"", nameField.StatObjectName);
		}
	}
}
