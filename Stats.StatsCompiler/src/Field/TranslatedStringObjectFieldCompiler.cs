/*
 * Writes a translated string field as two data lines. The first, under the export name, holds the
 * translation key; the second, under the export name with Ref appended, holds the text value. A
 * cleared inherited value writes both lines with empty values, and empty content writes neither
 * line.
 */
namespace Stats.StatsCompiler.Field
{
using System.IO;
using BelraLor.Attributes;
using StatsDataModel.Stats.Fields;

[ModelType(typeof(TranslatedStringStatObjectField))]
public sealed class TranslatedStringObjectFieldCompiler : StatObjectFieldCompiler
{
	public TranslatedStringObjectFieldCompiler(StatsDataModel.Stats.Fields.StatObjectField statObjectField)
		:
			base(statObjectField)
	{
		if (!(statObjectField is StatsDataModel.Stats.Fields.TranslatedStringStatObjectField))
		{
			throw new InvalidDataException("statObjectField");
		}
	}

	public override void Compile(StreamWriter streamWriter)
	{
		var translatedStringField = (StatsDataModel.Stats.Fields.TranslatedStringStatObjectField)this.statObjectField;
		if (translatedStringField.IsInheritedValueCleared)
		{
			streamWriter.WriteLine(string.Format("{0} \"{1}\" \"\"", StatObjectFieldCompiler.DataTag, translatedStringField.StatObjectFieldDefinition.ExportName));
			// The Ref line is cleared along with the key line, so the key and the text stay
			// paired.
			streamWriter.WriteLine(string.Format("{0} \"{1}Ref\" \"\"", StatObjectFieldCompiler.DataTag, translatedStringField.StatObjectFieldDefinition.ExportName));
			return;
		}

		if (!translatedStringField.IsContentEmpty)
		{
			streamWriter.WriteLine(string.Format("{0} \"{1}\" \"{2}\"", StatObjectFieldCompiler.DataTag, translatedStringField.StatObjectFieldDefinition.ExportName, translatedStringField.Key));
			// For example, export name DisplayName with key k1 and value Sword gives data
			// "DisplayName" "k1", then data "DisplayNameRef" "Sword".
			streamWriter.WriteLine(string.Format("{0} \"{1}Ref\" \"{2}\"", StatObjectFieldCompiler.DataTag, translatedStringField.StatObjectFieldDefinition.ExportName, translatedStringField.Value));
		}
	}
}
}
