/*
 * Writes a float field as cell text with three decimals. It writes the empty-inherited marker when
 * the inherited value is cleared, and nothing when no value is set.
 */
using System.IO;
using BelraLor.Attributes;
using Stats.StatsDataModel.Stats.Fields;

namespace Stats.Stats2ExcelCompiler.Field
{
	[ModelTypeAttribute(typeof(FloatStatObjectField))]
	public sealed class FloatStatObjectFieldToExcelCompiler : StatObjectFieldToExcelCompiler
	{
		public FloatStatObjectFieldToExcelCompiler(StatsDataModel.Stats.Fields.StatObjectField statObjectField) : base(statObjectField)
		{
		}

		public override void Compile(TextWriter writer)
		{
			var field = (FloatStatObjectField) statObjectField;
			if (field.IsInheritedValueCleared)
			{
				writer.Write(StatsDataModel.Stats.Fields.StatObjectField.EmptyInheritedFieldValue);
				return;
			}
			if (field.Value.HasValue)
			{
				// F3 rounds to three places in the current culture, so 2.5 becomes 2.500 and
				// 0.12345 becomes 0.123.
				writer.Write(field.Value.Value.ToString("F3"));
			}
		}
	}
}
