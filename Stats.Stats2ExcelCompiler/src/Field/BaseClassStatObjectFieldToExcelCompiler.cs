/*
 * Writes a base class field's BaseClassName as the text of one cell, and writes nothing when that
 * name is null or empty.
 */
using System.IO;
using BelraLor.Attributes;
using Stats.StatsDataModel.Stats.Fields;

namespace Stats.Stats2ExcelCompiler.Field
{
	[ModelTypeAttribute(typeof(BaseClassStatObjectField))]
	public sealed class BaseClassStatObjectFieldToExcelCompiler : StatObjectFieldToExcelCompiler
	{
		public BaseClassStatObjectFieldToExcelCompiler(StatsDataModel.Stats.Fields.StatObjectField statObjectField) : base(statObjectField)
		{
		}

		public override void Compile(TextWriter writer)
		{
			// The cast relies on the factory pairing this compiler only with
			// BaseClassStatObjectField instances.
			var field = (BaseClassStatObjectField) statObjectField;
			if (!string.IsNullOrEmpty(field.BaseClassName))
			{
				writer.Write(field.BaseClassName);
			}
		}
	}
}
