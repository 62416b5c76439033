/*
 * Abstract base for treasure group compilers, which return a quoted string or null instead of
 * writing. It rejects a null field with ArgumentNullException.
 */
using System;
using Stats.StatsDataModel.Stats.Fields;

namespace Stats.StatsCompiler.Field.TreasureGroup
{
	public abstract class TreasureGroupFieldCompiler
	{
		protected readonly StatObjectField Field;

		public abstract string GetCompiledString();

		protected TreasureGroupFieldCompiler(StatObjectField field)
		{
			if (field == null)
				throw new ArgumentNullException("field");

			Field = field;
		}
	}
}
