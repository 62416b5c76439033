/*
 * Writes a root template field as a data line whose quoted value is the template's Id. A cleared
 * inherited value writes an empty quoted value to override the parent, and empty content writes
 * nothing.
 */
namespace Stats.StatsCompiler.Field
{
using System.IO;
using BelraLor.Attributes;
using StatsDataModel.Stats.Fields;

[ModelType(typeof(RootTemplateStatObjectField))]
public sealed class RootTemplateStatObjectFieldCompiler : StatObjectFieldCompiler
{
	public RootTemplateStatObjectFieldCompiler(StatsDataModel.Stats.Fields.StatObjectField statObjectField)
		:
			base(statObjectField)
	{
		// The type check at construction keeps the cast in Compile valid.
		if (!(statObjectField is StatsDataModel.Stats.Fields.RootTemplateStatObjectField))
		{
			throw new InvalidDataException("statObjectField");
		}
	}

	public override void Compile(StreamWriter streamWriter)
	{
		var rootField = (StatsDataModel.Stats.Fields.RootTemplateStatObjectField)this.statObjectField;
		if (rootField.IsInheritedValueCleared)
		{
			streamWriter.WriteLine(string.Format("{0} \"{1}\" \"\"", StatObjectFieldCompiler.DataTag, rootField.StatObjectFieldDefinition.ExportName));
			return;
		}

		if (!rootField.IsContentEmpty)
		{
			// The template's Id is what goes into the output.
			streamWriter.WriteLine(string.Format("{0} \"{1}\" \"{2}\"", StatObjectFieldCompiler.DataTag, rootField.StatObjectFieldDefinition.ExportName, rootField.Id));
		}
	}
}
}
