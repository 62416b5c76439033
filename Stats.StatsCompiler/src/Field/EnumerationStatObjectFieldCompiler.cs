/*
 * Writes a single enumeration field as a data line with its export name and the selected value's
 * text in quotes. A cleared inherited value writes an empty quoted value, and empty content writes
 * nothing.
 */
namespace Stats.StatsCompiler.Field
{
using System.IO;
using BelraLor.Attributes;
using StatsDataModel.Stats.Fields;

[ModelType(typeof(EnumerationStatObjectField))]
public sealed class EnumerationStatObjectFieldCompiler : StatObjectFieldCompiler
{
	public EnumerationStatObjectFieldCompiler(StatsDataModel.Stats.Fields.StatObjectField statObjectField)
		:
			base(statObjectField)
	{
		// The base class only rejects null. This check also rejects any other field type when the
		// compiler is built, so the cast in Compile holds.
		if (!(statObjectField is StatsDataModel.Stats.Fields.EnumerationStatObjectField))
		{
			throw new InvalidDataException("statObjectField");
		}
	}

	public override void Compile(StreamWriter streamWriter)
	{
		var enumField = (StatsDataModel.Stats.Fields.EnumerationStatObjectField)this.statObjectField;
		if (enumField.IsInheritedValueCleared)
		{
			streamWriter.WriteLine(string.Format("{0} \"{1}\" \"\"", StatObjectFieldCompiler.DataTag, enumField.StatObjectFieldDefinition.ExportName));
			return;
		}

		if (!enumField.IsContentEmpty)
		{
			// The value's text (Value.Value) is written, not its index, unlike the treasure table
			// compiler.
			streamWriter.WriteLine(string.Format("{0} \"{1}\" \"{2}\"", StatObjectFieldCompiler.DataTag, enumField.StatObjectFieldDefinition.ExportName, enumField.Value.Value));
		}
	}
}
}
