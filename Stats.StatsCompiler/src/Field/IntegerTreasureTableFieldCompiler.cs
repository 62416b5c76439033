/*
 * Writes an integer field inside a treasure table as its export name followed by the quoted value,
 * with no data tag. Empty fields and cleared inherited values both write nothing.
 */
namespace Stats.StatsCompiler.Field
{
using System.IO;
using BelraLor.Attributes;
using StatsDataModel.Stats.Fields;

[ModelType(typeof(IntegerStatObjectField))]
public sealed class IntegerTreasureTableFieldCompiler : TreasureTableFieldCompiler
{
	private StatsDataModel.Stats.Fields.IntegerStatObjectField Field {
		get
		{
			return (StatsDataModel.Stats.Fields.IntegerStatObjectField)StatObjectField;
		}
	}

	public IntegerTreasureTableFieldCompiler(StatsDataModel.Stats.Fields.StatObjectField statObjectField)
		:
			base(statObjectField)
	{
	}

	public override void Compile(StreamWriter stream)
	{
		if (!this.Field.IsContentEmpty && !this.Field.IsInheritedValueCleared)
		{
			// For example, StartLevel with value 3 gives StartLevel "3".
			stream.WriteLine(string.Format("{0} \"{1}\"", this.Field.StatObjectFieldDefinition.ExportName, this.Field.Value));
		}
	}
}
}
