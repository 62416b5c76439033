/*
 * Treasure group compiler for comment fields. It always returns null, so comments add no text to a
 * treasure group.
 */
using BelraLor.Attributes;
using Stats.StatsDataModel.Stats.Fields;

namespace Stats.StatsCompiler.Field.TreasureGroup
{
	[ModelType(typeof(CommentStatObjectField))]
	public sealed class CommentTreasureGroupFieldCompiler : TreasureGroupFieldCompiler
	{
		public CommentTreasureGroupFieldCompiler(StatObjectField field)
			: base(field)
		{}

		public override string GetCompiledString()
		{
			return null;
		}
	}
}
