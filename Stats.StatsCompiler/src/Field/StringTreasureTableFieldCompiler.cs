/*
 * Writes a string field inside a treasure table as its export name and quoted value, with no data
 * tag. Empty fields and cleared inherited values write nothing.
 */
namespace Stats.StatsCompiler.Field
{
using System.IO;
using BelraLor.Attributes;
using StatsDataModel.Stats.Fields;

[ModelType(typeof(StringStatObjectField))]
public sealed class StringTreasureTableFieldCompiler : TreasureTableFieldCompiler
{
	private StatsDataModel.Stats.Fields.StringStatObjectField Field {
		get
		{
			return (StatsDataModel.Stats.Fields.StringStatObjectField)StatObjectField;
		}
	}

	public StringTreasureTableFieldCompiler(StatsDataModel.Stats.Fields.StatObjectField statObjectField) : base(statObjectField)
	{
	}

	public override void Compile(StreamWriter stream)
	{
		if (!this.Field.IsContentEmpty && !this.Field.IsInheritedValueCleared)
		{
			// For example, export name Label with value Rare gives Label "Rare".
			stream.WriteLine(string.Format("{0} \"{1}\"", this.Field.StatObjectFieldDefinition.ExportName, this.Field.Value));
		}
	}
}
}
