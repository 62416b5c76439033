/*
 * Writes a string field's Value into its cell. It writes the empty-inherited marker when the
 * inherited value is cleared, or nothing when Value is null or empty.
 */
using System.IO;
using BelraLor.Attributes;
using Stats.StatsDataModel.Stats.Fields;

namespace Stats.Stats2ExcelCompiler.Field
{
	[ModelTypeAttribute(typeof(StringStatObjectField))]
	public sealed class StringStatObjectFieldToExcelCompiler : StatObjectFieldToExcelCompiler
	{
		public StringStatObjectFieldToExcelCompiler(StatsDataModel.Stats.Fields.StatObjectField statObjectField) : base(statObjectField)
		{
		}

		public override void Compile(TextWriter writer)
		{
			var field = (StringStatObjectField) statObjectField;
			if (field.IsInheritedValueCleared)
			{
				writer.Write(StatsDataModel.Stats.Fields.StatObjectField.EmptyInheritedFieldValue);
				return;
			}
			// Null and empty both leave the cell blank, so the output cannot tell them apart.
			if (!string.IsNullOrEmpty(field.Value))
			{
				writer.Write(field.Value);
			}
		}
	}
}
