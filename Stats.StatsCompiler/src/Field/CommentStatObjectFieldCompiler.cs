/*
 * Handles comment fields of stat objects by writing nothing, so a comment field adds no line to
 * the compiled stat output.
 */
namespace Stats.StatsCompiler.Field
{
using System.IO;
using BelraLor.Attributes;
using StatsDataModel.Stats.Fields;

[ModelType(typeof(CommentStatObjectField))]
public sealed class CommentStatObjectFieldCompiler : StatObjectFieldCompiler
{
	public CommentStatObjectFieldCompiler(StatObjectField statObjectField)
		:
			base(statObjectField)
	{
	}

	public override void Compile(StreamWriter stream)
	{
	}
}
}
