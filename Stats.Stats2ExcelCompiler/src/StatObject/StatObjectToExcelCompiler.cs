/*
 * Writes one stat object as one tab-separated row, with a cell for each non-internal field of its
 * definition in Index order.
 */
using System;
using System.IO;
using System.Linq;
using Stats.StatsDataModel.Stats.Object;
using Stats.Stats2ExcelCompiler.Field;

namespace Stats.Stats2ExcelCompiler.StatObject
{
	public sealed class StatObjectToExcelCompiler
	{
		private readonly StatsDataModel.Stats.Object.StatObject statObject;

		public StatObjectToExcelCompiler(StatsDataModel.Stats.Object.StatObject statObject)
		{
			if (statObject == null)
			{
				throw new NullReferenceException("statObject");
			}

			this.statObject = statObject;
		}
		public void Compile(TextWriter writer)
		{
			// Columns come from the definition, not the object, so every row has the same cell
			// count even when the object lacks some fields.
			statObject.Definition.Container.Items.Values.Where(item => !item.IsInternal).OrderBy(item => item.Index).ToList().ForEach(d =>
			{
				if (statObject.Container.Items.TryGetValue(d.Name, out var field))
				{
					StatObjectFieldToExcelCompilerFactory.Create(field)?.Compile(writer);
				}

				// The tab is written even for a missing field and after the last cell, so each row
				// ends with a trailing tab.
				writer.Write("\t");
			});

			writer.WriteLine();
		}
	}
}
