/*
 * For treasure tables, writes only YesNo enumeration fields whose value is Yes, as the export name
 * followed by the value's unquoted index. Other enumerations, No, and empty or cleared fields
 * write nothing.
 */
namespace Stats.StatsCompiler.Field
{
using System.IO;
using BelraLor.Attributes;
using StatsDataModel.Stats.Fields;

[ModelType(typeof(EnumerationStatObjectField))]
public sealed class EnumerationTreasureTableFieldCompiler : TreasureTableFieldCompiler
{
	private StatsDataModel.Stats.Fields.EnumerationStatObjectField Field
	{
		get
		{
			return (StatsDataModel.Stats.Fields.EnumerationStatObjectField)StatObjectField;
		}
	}

	public EnumerationTreasureTableFieldCompiler(StatObjectField statObjectField)
		:
			base(statObjectField)
	{
	}

	public override void Compile(StreamWriter stream)
	{
		if (this.Field.Enumeration.Name == "YesNo" && !this.Field.IsContentEmpty && !this.Field.IsInheritedValueCleared)
		{
			var val = this.Field.Value;
			// The null-conditional check also skips a null value, so only the text "Yes" reaches
			// the write below.
			if (val?.Value != "Yes")
			{
				return;
			}
			stream.WriteLine(string.Format("{0} {1}", this.Field.StatObjectFieldDefinition.ExportName, this.Field.Value.Index));
		}
	}
}
}
