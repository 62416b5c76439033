/*
 * Registered for comment fields, this equipment compiler's Compile writes nothing, so a comment
 * field never adds a line to an equipment entry's output.
 */
namespace Stats.StatsCompiler.Field
{
using System.IO;
using BelraLor.Attributes;
using StatsDataModel.Stats.Fields;

[ModelType(typeof(CommentStatObjectField))]
public class CommentEquipmentFieldCompiler : EquipmentFieldCompiler
{
	public CommentEquipmentFieldCompiler(StatObjectField statObjectField)
		:
			base(statObjectField)
	{
	}

	public override void Compile(StreamWriter streamWriter)
	{
		// Equipment ignores comments.
	}
}
}
