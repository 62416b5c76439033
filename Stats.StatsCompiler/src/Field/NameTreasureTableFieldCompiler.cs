/*
 * Opens a treasure table by writing new treasuretable with the stat object's quoted name when the
 * name field has content.
 */
namespace Stats.StatsCompiler.Field
{
using System.IO;
using BelraLor.Attributes;
using StatsDataModel.Stats.Fields;

[ModelType(typeof(NameStatObjectField))]
public sealed class NameTreasureTableFieldCompiler : TreasureTableFieldCompiler
{
	private StatsDataModel.Stats.Fields.NameStatObjectField Field {
		get
		{
			return StatObjectField as StatsDataModel.Stats.Fields.NameStatObjectField;
		}
	}

	public NameTreasureTableFieldCompiler(StatsDataModel.Stats.Fields.StatObjectField statObjectField)
		:
			base(statObjectField)
	{
	}

	public override void Compile(StreamWriter stream)
	{
		if (!this.Field.IsContentEmpty)
		{
			// For example, name Chest gives new treasuretable "Chest". Whether an inherited value
			// was cleared is not checked here.
			stream.WriteLine(string.Format("new treasuretable \"{0}\"", this.Field.StatObjectName));
		}
	}
}
}
