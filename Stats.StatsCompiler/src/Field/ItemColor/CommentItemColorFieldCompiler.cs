/*
 * Item color compiler for comment fields. It always returns null, so a comment yields no text
 * whatever its content.
 */
using BelraLor.Attributes;
using Stats.StatsDataModel.Stats.Fields;

namespace Stats.StatsCompiler.Field.ItemColor
{
	[ModelType(typeof(CommentStatObjectField))]
	public sealed class CommentItemColorFieldCompiler : ItemColorFieldCompiler
	{
		public CommentItemColorFieldCompiler(StatObjectField field)
			: base(field)
		{}

		public override string GetCompiledString()
		{
			return null;
		}
	}
}
