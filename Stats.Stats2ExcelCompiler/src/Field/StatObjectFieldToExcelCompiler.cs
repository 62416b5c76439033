/*
 * Base for the per-field cell writers: it holds the model field that a subclass's Compile renders
 * onto the writer, and construction with a null field throws NullReferenceException.
 */
using System;
using System.IO;
using Stats.StatsDataModel.Stats.Fields;

namespace Stats.Stats2ExcelCompiler.Field
{
	public abstract class StatObjectFieldToExcelCompiler
	{
		protected StatsDataModel.Stats.Fields.StatObjectField statObjectField;

		public abstract void Compile(TextWriter writer);

		protected StatObjectFieldToExcelCompiler(StatsDataModel.Stats.Fields.StatObjectField statObjectField)
		{
			if (statObjectField == null)
			{
				throw new NullReferenceException("statObjectField");
			}

			this.statObjectField = statObjectField;
		}
	}
}
