/*
 * Writes a name field's StatObjectName into its cell when its content is not empty; with no
 * cleared-inheritance branch, it never writes the marker.
 */
using System.IO;
using BelraLor.Attributes;
using Stats.StatsDataModel.Stats.Fields;

namespace Stats.Stats2ExcelCompiler.Field
{
	[ModelTypeAttribute(typeof(NameStatObjectField))]
	public sealed class NameStatObjectFieldToExcelCompiler : StatObjectFieldToExcelCompiler
	{
		public NameStatObjectFieldToExcelCompiler(StatsDataModel.Stats.Fields.StatObjectField statObjectField) : base(statObjectField)
		{
		}

		public override void Compile(TextWriter writer)
		{
			var field = (NameStatObjectField) statObjectField;
			if (!field.IsContentEmpty)
			{
				writer.Write(field.StatObjectName);
			}
		}
	}
}
