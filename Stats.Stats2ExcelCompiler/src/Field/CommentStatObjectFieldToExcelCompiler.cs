/*
 * Writes a comment field's Value into its cell, or nothing when it is null or empty; unlike most
 * field writers here, it has no cleared-inheritance branch.
 */
using System.IO;
using BelraLor.Attributes;
using Stats.StatsDataModel.Stats.Fields;

namespace Stats.Stats2ExcelCompiler.Field
{
	[ModelTypeAttribute(typeof(CommentStatObjectField))]
	public sealed class CommentStatObjectFieldToExcelCompiler : StatObjectFieldToExcelCompiler
	{
		public CommentStatObjectFieldToExcelCompiler(StatsDataModel.Stats.Fields.StatObjectField statObjectField) : base(statObjectField)
		{
		}

		public override void Compile(TextWriter writer)
		{
			var field = (CommentStatObjectField) statObjectField;
			if (!string.IsNullOrEmpty(field.Value))
			{
				writer.Write(field.Value);
			}
		}
	}
}
