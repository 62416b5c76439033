/*
 * Writes a stat reference field as a data line whose quoted value is the name of the referenced
 * stat object. A cleared inherited value gives an empty quoted value, and empty content writes no
 * line.
 */
namespace Stats.StatsCompiler.Field
{
using System.IO;
using BelraLor.Attributes;
using StatsDataModel.Stats.Fields;

[ModelType(typeof(StatReferenceStatObjectField))]
public sealed class StatReferenceStatObjectFieldCompiler : StatObjectFieldCompiler
{
	public StatReferenceStatObjectFieldCompiler(StatsDataModel.Stats.Fields.StatObjectField statObjectField)
		:
			base(statObjectField)
	{
	}

	public override void Compile(StreamWriter streamWriter)
	{
		var statRefField = (StatsDataModel.Stats.Fields.StatReferenceStatObjectField)this.statObjectField;
		if (statRefField.IsInheritedValueCleared)
		{
			streamWriter.WriteLine(string.Format("{0} \"{1}\" \"\"", StatObjectFieldCompiler.DataTag, statRefField.StatObjectFieldDefinition.ExportName));
			return;
		}

		if (!statRefField.IsContentEmpty)
		{
			// For example, export name Spell referring to Fireball gives data "Spell" "Fireball".
			streamWriter.WriteLine(string.Format("{0} \"{1}\" \"{2}\"", StatObjectFieldCompiler.DataTag, statRefField.StatObjectFieldDefinition.ExportName, statRefField.StatObjectName));
		}
	}
}
}
