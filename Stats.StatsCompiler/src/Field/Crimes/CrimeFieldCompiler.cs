/*
 * Abstract base for crime field compilers: holds the field each subclass writes as a data line,
 * and rejects a null field at construction.
 */
using System;
using System.IO;
using Stats.StatsDataModel.Stats.Fields;

namespace Stats.StatsCompiler.Field.Crimes
{
	public abstract class CrimeFieldCompiler
	{
		protected const string DataTag = "data";
		protected readonly StatObjectField field;

		public abstract void Compile(StreamWriter streamWriter);

		protected CrimeFieldCompiler(StatObjectField field)
		{
			if(field == null)
				throw new NullReferenceException("field");

			this.field = field;
		}
	}
}
