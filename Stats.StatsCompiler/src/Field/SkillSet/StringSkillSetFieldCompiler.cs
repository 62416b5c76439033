/*
 * Writes an add skill line holding the string value itself, such as add skill "A", and skips empty
 * fields. It differs from the stat reference variant only in reading Value instead of
 * StatObjectName.
 */
using System.IO;
using Stats.StatsDataModel.Stats.Fields;
using BelraLor.Attributes;

namespace Stats.StatsCompiler.Field.SkillSet
{
	[ModelType(typeof(StringStatObjectField))]
	public sealed class StringSkillSetFieldCompiler : SkillSetFieldCompiler
	{
		public StringSkillSetFieldCompiler(StringStatObjectField statObjectField)
			: base(statObjectField)
		{}

		public override void Compile(StreamWriter streamWriter)
		{
			var stringField = (StringStatObjectField)statObjectField;

			if (stringField.IsContentEmpty)
				return;

			streamWriter.WriteLine(string.Format("{0} \"{1}\"", SkillTag, stringField.Value));
		}
	}
}
