/*
 * Writes a stat reference field's StatObjectName as cell text. It writes the empty-inherited
 * marker when the inherited value is cleared, or nothing when its content is empty.
 */
using System.IO;
using BelraLor.Attributes;
using Stats.StatsDataModel.Stats.Fields;

namespace Stats.Stats2ExcelCompiler.Field
{
	[ModelTypeAttribute(typeof(StatReferenceStatObjectField))]
	public sealed class StatReferenceStatObjectFieldToExcelCompiler : StatObjectFieldToExcelCompiler
	{
		public StatReferenceStatObjectFieldToExcelCompiler(StatsDataModel.Stats.Fields.StatObjectField statObjectField) : base(statObjectField)
		{
		}

		public override void Compile(TextWriter writer)
		{
			var field = (StatReferenceStatObjectField) statObjectField;
			if (field.IsInheritedValueCleared)
			{
				writer.Write(StatsDataModel.Stats.Fields.StatObjectField.EmptyInheritedFieldValue);
				return;
			}
			// Content is checked only after the cleared case is ruled out, so a cleared field with
			// content still yields just the marker.
			if (!field.IsContentEmpty)
			{
				writer.Write(field.StatObjectName);
			}
		}
	}
}
