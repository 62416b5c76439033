/*
 * Abstract base for skill set field compilers. It holds the field and the add skill tag used by
 * subclasses that write skills, and throws when the field is null.
 */
using System;
using System.IO;
using Stats.StatsDataModel.Stats.Fields;

namespace Stats.StatsCompiler.Field.SkillSet
{
	public abstract class SkillSetFieldCompiler
	{
		protected const string SkillTag = "add skill";

		protected StatObjectField statObjectField;

		public abstract void Compile(StreamWriter stream);

		protected SkillSetFieldCompiler(StatObjectField statObjectField)
		{
			if (statObjectField == null)
				throw new NullReferenceException("statObjectField");

			this.statObjectField = statObjectField;
		}
	}
}
