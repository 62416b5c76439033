/*
 * Writes a color field as cell text. A cleared inherited value becomes the shared empty-inherited
 * marker, empty content writes nothing, and otherwise the field's Value is written.
 */
using System.IO;
using BelraLor.Attributes;
using Stats.StatsDataModel.Stats.Fields;

namespace Stats.Stats2ExcelCompiler.Field
{
	[ModelTypeAttribute(typeof(ColorStatObjectField))]
	public sealed class ColorStatObjectFieldToExcelCompiler : StatObjectFieldToExcelCompiler
	{
		public ColorStatObjectFieldToExcelCompiler(StatsDataModel.Stats.Fields.StatObjectField statObjectField) : base(statObjectField)
		{
		}

		public override void Compile(TextWriter writer)
		{
			// This is checked before content, so a cleared field writes only the marker even if it
			// still holds content.
			if (statObjectField.IsInheritedValueCleared)
			{
				writer.Write(StatsDataModel.Stats.Fields.StatObjectField.EmptyInheritedFieldValue);
				return;
			}
			if (!statObjectField.IsContentEmpty)
			{
				var field = (ColorStatObjectField) statObjectField;
				writer.Write(field.Value);
			}
		}
	}
}
