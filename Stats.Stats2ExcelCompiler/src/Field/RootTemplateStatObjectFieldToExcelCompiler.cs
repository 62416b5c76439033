/*
 * Writes a root template field's Id as cell text. It writes the empty-inherited marker when the
 * inherited value is cleared, or nothing when Id has no value.
 */
using System.IO;
using BelraLor.Attributes;
using Stats.StatsDataModel.Stats.Fields;

namespace Stats.Stats2ExcelCompiler.Field
{
	[ModelTypeAttribute(typeof(RootTemplateStatObjectField))]
	public sealed class RootTemplateStatObjectFieldToExcelCompiler : StatObjectFieldToExcelCompiler
	{
		public RootTemplateStatObjectFieldToExcelCompiler(StatsDataModel.Stats.Fields.StatObjectField statObjectField) : base(statObjectField)
		{
		}

		public override void Compile(TextWriter writer)
		{
			var field = (RootTemplateStatObjectField) statObjectField;
			if (field.IsInheritedValueCleared)
			{
				writer.Write(StatsDataModel.Stats.Fields.StatObjectField.EmptyInheritedFieldValue);
				return;
			}
			if (field.Id.HasValue)
			{
				// Because HasValue was checked, ToString gives the Id's own text rather than the
				// empty string a valueless nullable yields.
				writer.Write(field.Id.ToString());
			}
		}
	}
}
