/*
 * Base for compilers that write a whole Stats to a stream. It stores the Stats given at
 * construction and throws when it is null.
 */
using System;
using System.IO;

namespace Stats.StatsCompiler
{
	public abstract class StatsCompilerBase
	{
		protected StatsDataModel.Stats.Stats stats;

		public abstract void Compile(Stream stream);

		protected StatsCompilerBase(StatsDataModel.Stats.Stats stats)
		{
			if (stats == null)
			{
				throw new NullReferenceException("stats");
			}

			this.stats = stats;
		}
	}
}
