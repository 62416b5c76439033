/*
 * Writes a string field of an equipment entry as two lines. The first is the add equipmentgroup
 * tag, the second is add equipment entry with the quoted value. An empty field writes neither
 * line.
 */
namespace Stats.StatsCompiler.Field
{
using System.IO;
using BelraLor.Attributes;
using StatsDataModel.Stats.Fields;

[ModelType(typeof(StringStatObjectField))]
public class StringEquipmentFieldCompiler : EquipmentFieldCompiler
{
	private const string equipmentGroupTag = "add equipmentgroup";
	private const string newEntryTag = "add equipment entry";

	public StringEquipmentFieldCompiler(StatsDataModel.Stats.Fields.StatObjectField statObjectField)
		:
			base(statObjectField)
	{
	}

	public override void Compile(StreamWriter streamWriter)
	{
		var stringField = (StatsDataModel.Stats.Fields.StringStatObjectField)this.statObjectField;
		if (stringField.IsContentEmpty)
		{
			return;
		}

		// Each non-empty string field opens its own group before its entry, so N fields give N
		// groups of one entry each.
		streamWriter.WriteLine(equipmentGroupTag);
		streamWriter.WriteLine(string.Format("{0} \"{1}\"", newEntryTag, stringField.Value));
	}
}
}
