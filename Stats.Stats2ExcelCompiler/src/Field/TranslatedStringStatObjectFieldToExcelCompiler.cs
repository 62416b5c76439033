/*
 * Writes a translated string field's Value into its cell. It writes the empty-inherited marker
 * when the inherited value is cleared, or nothing when Value is null or empty.
 */
using System.IO;
using BelraLor.Attributes;
using Stats.StatsDataModel.Stats.Fields;

namespace Stats.Stats2ExcelCompiler.Field
{
	[ModelTypeAttribute(typeof(TranslatedStringStatObjectField))]
	public sealed class TranslatedStringStatObjectFieldToExcelCompiler : StatObjectFieldToExcelCompiler
	{
		public TranslatedStringStatObjectFieldToExcelCompiler(StatsDataModel.Stats.Fields.StatObjectField statObjectField) : base(statObjectField)
		{
		}

		public override void Compile(TextWriter writer)
		{
			var field = (TranslatedStringStatObjectField) statObjectField;
			if (field.IsInheritedValueCleared)
			{
				writer.Write(StatsDataModel.Stats.Fields.StatObjectField.EmptyInheritedFieldValue);
				return;
			}
			// A blank cell stands for both null and empty Value; only the marker keeps a cleared
			// inheritance distinguishable from that.
			if (!string.IsNullOrEmpty(field.Value))
			{
				writer.Write(field.Value);
			}
		}
	}
}
