/*
 * Abstract base for treasure table field compilers, which write to a stream. It stores the field
 * for subclasses and throws when constructed with a null field.
 */
using System;
using System.IO;
using Stats.StatsDataModel.Stats.Fields;

namespace Stats.StatsCompiler.Field
{
	public abstract class TreasureTableFieldCompiler
	{
		protected StatObjectField StatObjectField;

		public abstract void Compile(StreamWriter stream);

		protected TreasureTableFieldCompiler(StatObjectField statObjectField)
		{
			if (statObjectField == null)
				throw new NullReferenceException("statObjectField");

			StatObjectField = statObjectField;
		}
	}
}
