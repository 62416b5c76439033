/*
 * Starts an equipment entry by writing the new equipment tag and the stat object's quoted name. An
 * empty name field writes nothing.
 */
namespace Stats.StatsCompiler.Field
{
using System.IO;
using BelraLor.Attributes;
using StatsDataModel.Stats.Fields;

[ModelType(typeof(NameStatObjectField))]
public sealed class NameEquipmentFieldCompiler : EquipmentFieldCompiler
{
	private const string newEntryTag = "new equipment";

	public NameEquipmentFieldCompiler(StatsDataModel.Stats.Fields.StatObjectField statObjectField)
		:
			base(statObjectField)
	{
	}

	public override void Compile(StreamWriter streamWriter)
	{
		var nameField = (StatsDataModel.Stats.Fields.NameStatObjectField)this.statObjectField;
		if (nameField.IsContentEmpty)
		{
			return;
		}

		// For example, a stat object named Sword gives new equipment "Sword".
		streamWriter.WriteLine(string.Format("{0} \"{1}\"", newEntryTag, nameField.StatObjectName));
	}
}
}
