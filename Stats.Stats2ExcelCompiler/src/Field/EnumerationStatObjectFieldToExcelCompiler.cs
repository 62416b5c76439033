/*
 * Writes the chosen value of an enumeration field as cell text, or the empty-inherited marker when
 * the inherited value is cleared.
 */
using System.IO;
using BelraLor.Attributes;
using Stats.StatsDataModel.Stats.Fields;

namespace Stats.Stats2ExcelCompiler.Field
{
	[ModelTypeAttribute(typeof(EnumerationStatObjectField))]
	public sealed class EnumerationStatObjectFieldToExcelCompiler : StatObjectFieldToExcelCompiler
	{
		public EnumerationStatObjectFieldToExcelCompiler(StatsDataModel.Stats.Fields.StatObjectField statObjectField) : base(statObjectField)
		{
		}

		public override void Compile(TextWriter writer)
		{
			var field = (EnumerationStatObjectField) statObjectField;
			if (field.IsInheritedValueCleared)
			{
				writer.Write(StatsDataModel.Stats.Fields.StatObjectField.EmptyInheritedFieldValue);
				return;
			}
			// The null-conditional chain writes nothing, rather than throwing, when Value is null
			// or its text is null or empty.
			if (!string.IsNullOrEmpty(field?.Value?.Value))
			{
				writer.Write(field.Value.Value);
			}
		}
	}
}
