/*
 * Delta modifier compiler registered for comment fields so the factory can create one for them.
 * Its Compile writes nothing, so comments never reach the output.
 */
using System.IO;
using BelraLor.Attributes;
using Stats.StatsDataModel.Stats.Fields;

namespace Stats.StatsCompiler.Field.DeltaModifier
{
	[ModelType(typeof(CommentStatObjectField))]
	public sealed class CommentDeltaModifierFieldCompiler : DeltaModifierFieldCompiler
	{
		public CommentDeltaModifierFieldCompiler(StatObjectField field) : base(field)
		{}

		public override void Compile(StreamWriter streamWriter) { }
	}
}
