/*
 * Abstract base for item color compilers, which return a quoted string instead of writing to a
 * stream. It rejects a null field.
 */
using System;
using Stats.StatsDataModel.Stats.Fields;

namespace Stats.StatsCompiler.Field.ItemColor
{
	public abstract class ItemColorFieldCompiler
	{
		protected readonly StatObjectField Field;

		public abstract string GetCompiledString();

		protected ItemColorFieldCompiler(StatObjectField field)
		{
			if (field == null)
				throw new ArgumentNullException("field");

			Field = field;
		}
	}
}
