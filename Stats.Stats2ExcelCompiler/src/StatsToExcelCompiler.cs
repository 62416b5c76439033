/*
 * Writes a whole stats collection as tab-separated text: an optional header row of field display
 * names, then one row per stat object ordered by Index, each row handed to
 * StatObjectToExcelCompiler.
 */
using System;
using Stats.StatsDataModel.Stats;
using System.IO;
using System.Linq;
using Stats.StatsDataModel.Stats.Object;
using Stats.StatsDataModel.Stats.Definitions.Fields;
using Stats.Stats2ExcelCompiler.StatObject;

namespace Stats.Stats2ExcelCompiler
{
	public sealed class StatsToExcelCompiler
	{
		private readonly Stats.StatsDataModel.Stats.Stats stats;
		/// <summary>
		/// When this is false, output starts directly with the first data row.
		/// </summary>
		private readonly bool copyFieldHeaders;

		public StatsToExcelCompiler(Stats.StatsDataModel.Stats.Stats stats, bool copyFieldHeaders)
		{
			if (stats == null)
			{
				throw new NullReferenceException("stats");
			}

			this.stats = stats;
			this.copyFieldHeaders = copyFieldHeaders;
		}

		public void Compile(TextWriter writer)
		{
			if (copyFieldHeaders)
			{
				// Header cells are sorted by Index, as row cells are, so columns line up.
				stats.StatObjectDefinition.Container.Items.Values.Where(item => !item.IsInternal).OrderBy(item => item.Index).ToList().ForEach(field => {
					writer.Write(field.DisplayName);
					// Every header cell, including the last, is followed by a tab, mirroring the
					// trailing tab on data rows.
					writer.Write("\t");
				});
				writer.WriteLine();
			}

			stats.Container.Items.Values.OrderBy(x => x.Index).ToList().ForEach(e =>
				new StatObjectToExcelCompiler(e).Compile(writer)
			);
		}
	}
}
