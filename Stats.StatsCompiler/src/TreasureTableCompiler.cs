/*
 * Writes a treasure table. The first line lists the quoted export names of the ItemType field
 * definitions. Then each non-empty stat object follows in index order, through
 * TreasureTableStatObjectCompiler, with no CanCompile check and no blank lines between objects.
 */
using System;
using System.IO;
using System.Linq;
using Stats.StatsCompiler.Attributes;
using Stats.StatsCompiler.StatObject;
using Stats.StatsDataModel.Stats;
using Stats.StatsDataModel.Stats.Definitions.Fields;
using Stats.StatsDataModel.Stats.Object;

namespace Stats.StatsCompiler
{
	[ExportTypeName("TreasureTable")]
	public sealed class TreasureTableCompiler : StatsCompilerBase
	{
		public TreasureTableCompiler(StatsDataModel.Stats.Stats stats) : base(stats)
		{
		}

		public override void Compile(Stream stream)
		{
			using(var streamWriter = new StreamWriter(stream))
			{
				// The names are not sorted here, for example treasure itemtypes "A","B". With no
				// ItemType definitions, the line ends after the word itemtypes.
				streamWriter.WriteLine(string.Format("treasure itemtypes {0}", string.Join(",", stats.StatObjectDefinition.Container.Items.Values
																									  .Where(fieldDef => fieldDef.ExportType == "ItemType")
																									  .Select(fieldDef => string.Format("\"{0}\"", fieldDef.ExportName)))));

				foreach(var item in stats.Container.NonEmptyStatObjects.OrderBy(stat => stat.Index))
				{
					var statObjectCompiler = new TreasureTableStatObjectCompiler(item);
					statObjectCompiler.Compile(streamWriter);
				}
			}
		}
	}
}
