/*
 * Writes an integer field as decimal digits. It writes the empty-inherited marker when the
 * inherited value is cleared, or nothing when no value is set.
 */
using System.IO;
using BelraLor.Attributes;
using Stats.StatsDataModel.Stats.Fields;

namespace Stats.Stats2ExcelCompiler.Field
{
	[ModelTypeAttribute(typeof(IntegerStatObjectField))]
	public sealed class IntegerStatObjectFieldToExcelCompiler : StatObjectFieldToExcelCompiler
	{
		public IntegerStatObjectFieldToExcelCompiler(StatsDataModel.Stats.Fields.StatObjectField statObjectField) : base(statObjectField)
		{
		}

		public override void Compile(TextWriter writer)
		{
			var field = (IntegerStatObjectField) statObjectField;
			if (field.IsInheritedValueCleared)
			{
				writer.Write(StatsDataModel.Stats.Fields.StatObjectField.EmptyInheritedFieldValue);
				return;
			}
			if (field.Value.HasValue)
			{
				// HasValue was checked above, so ToString on the nullable gives the number's text;
				// for example, 42 gives 42.
				writer.Write(field.Value.ToString());
			}
		}
	}
}
