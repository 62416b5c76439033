/*
 * Writes an integer field as a data line with its export name and its value in quotes. A cleared
 * inherited value writes an empty quoted value, and empty content writes nothing.
 */
namespace Stats.StatsCompiler.Field
{
using System.IO;
using BelraLor.Attributes;
using StatsDataModel.Stats.Fields;

[ModelType(typeof(IntegerStatObjectField))]
public sealed class IntegerStatObjectFieldCompiler : StatObjectFieldCompiler
{
	public IntegerStatObjectFieldCompiler(StatsDataModel.Stats.Fields.StatObjectField statObjectField)
		:
			base(statObjectField)
	{
		// Rejects non-integer fields at construction so the cast in Compile holds.
		if (!(statObjectField is StatsDataModel.Stats.Fields.IntegerStatObjectField))
		{
			throw new InvalidDataException("statObjectField");
		}
	}

	public override void Compile(StreamWriter streamWriter)
	{
		var intField = (StatsDataModel.Stats.Fields.IntegerStatObjectField)this.statObjectField;
		if (intField.IsInheritedValueCleared)
		{
			streamWriter.WriteLine(string.Format("{0} \"{1}\" \"\"", StatObjectFieldCompiler.DataTag, intField.StatObjectFieldDefinition.ExportName));
			return;
		}

		if (!intField.IsContentEmpty)
		{
			// For example, export name Level with value 5 gives data "Level" "5".
			streamWriter.WriteLine(string.Format("{0} \"{1}\" \"{2}\"", StatObjectFieldCompiler.DataTag, intField.StatObjectFieldDefinition.ExportName, intField.Value));
		}
	}
}
}
