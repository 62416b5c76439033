/*
 * Writes every non-empty stat object that is not a sub-stat to the stream, in index order, using
 * one SkillSetStatObjectCompiler for each. Objects whose compiler reports CanCompile as false are
 * skipped. Disposing the StreamWriter at the end also closes the stream passed in.
 */
using System;
using System.IO;
using System.Linq;
using Stats.StatsCompiler.Attributes;
using Stats.StatsCompiler.StatObject;
using Stats.StatsDataModel.Stats;
using Stats.StatsDataModel.Stats.Object;

namespace Stats.StatsCompiler
{
	[ExportTypeName("SkillSet")]
	public class SkillSetCompiler : StatsCompilerBase
	{
		public SkillSetCompiler(StatsDataModel.Stats.Stats stats) : base(stats)
		{
		}

		public override void Compile(Stream stream)
		{
			var statObjects = stats.Container.NonEmptyStatObjects.Where(stat => !stat.IsSubStat).OrderBy(stat => stat.Index).ToList();

			using(var streamWriter = new StreamWriter(stream))
			{
				statObjects.ForEach(set =>
				{
					var statObjectCompiler = new SkillSetStatObjectCompiler(set);
					if(statObjectCompiler.CanCompile)
					{
						statObjectCompiler.Compile(streamWriter);
					}
				});
			}
		}
	}
}
