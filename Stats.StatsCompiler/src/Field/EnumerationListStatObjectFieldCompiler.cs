/*
 * Writes an enumeration list field as one data line. The line holds the field's export name and
 * the items' values joined by the list's separator character. A cleared inherited value instead
 * writes an empty quoted value.
 */
namespace Stats.StatsCompiler.Field
{
using System.IO;
using System.Linq;
using BelraLor.Attributes;
using StatsDataModel.Stats.Fields;

[ModelType(typeof(EnumerationListStatObjectField))]
public sealed class EnumerationListStatObjectFieldCompiler : StatObjectFieldCompiler
{
	public EnumerationListStatObjectFieldCompiler(StatsDataModel.Stats.Fields.EnumerationListStatObjectField statObjectField)
		:
			base(statObjectField)
	{
	}

	public override void Compile(StreamWriter streamWriter)
	{
		var enumListField = (StatsDataModel.Stats.Fields.EnumerationListStatObjectField)this.statObjectField;
		// The cleared check comes first: an explicit empty string overrides the parent's value,
		// and it wins over any content the field still holds.
		if (enumListField.IsInheritedValueCleared)
		{
			streamWriter.WriteLine(string.Format("{0} \"{1}\" \"\"", StatObjectFieldCompiler.DataTag, enumListField.StatObjectFieldDefinition.ExportName));
			return;
		}

		if (!enumListField.IsContentEmpty)
		{
			// Empty content writes no line, so the value stays inherited. Items keep list order;
			// for example, with a separator of ';' and items A and B this writes data "Name"
			// "A;B".
			streamWriter.WriteLine(string.Format("{0} \"{1}\" \"{2}\"", StatObjectFieldCompiler.DataTag, enumListField.StatObjectFieldDefinition.ExportName, string.Join(StatsDataModel.Stats.Fields.EnumerationListStatObjectField.Separator.ToString(), enumListField.Items.Select((item) => item.Value))));
		}
	}
}
}
