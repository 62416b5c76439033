/*
 * Abstract base for delta modifier field compilers. It stores the field and the param tag shared
 * by subclasses, and throws when the field is null.
 */
using System;
using System.IO;
using Stats.StatsDataModel.Stats.Fields;

namespace Stats.StatsCompiler.Field.DeltaModifier
{
	public abstract class DeltaModifierFieldCompiler
	{
		protected const string ParamTag = "param";

		protected StatObjectField field;

		public abstract void Compile(StreamWriter streamWriter);

		protected DeltaModifierFieldCompiler(StatObjectField field)
		{
			if(field == null)
				throw new NullReferenceException("field");

			this.field = field;
		}
	}
}
