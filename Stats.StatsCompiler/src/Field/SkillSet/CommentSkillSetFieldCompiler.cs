/*
 * Skill set compiler for comment fields. Its Compile is empty, so comment fields produce no output
 * in a skill set.
 */
using System.IO;
using BelraLor.Attributes;
using Stats.StatsDataModel.Stats.Fields;

namespace Stats.StatsCompiler.Field.SkillSet
{
	[ModelType(typeof(CommentStatObjectField))]
	public sealed class CommentSkillSetFieldCompiler : SkillSetFieldCompiler
	{
		public CommentSkillSetFieldCompiler(StatObjectField statObjectField)
			: base(statObjectField)
		{}

		public override void Compile(StreamWriter stream)
		{}
	}
}
