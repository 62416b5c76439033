/*
 * Opens a new stat entry by writing the new entry tag and the stat object's quoted name. The name
 * is written either as it is or after a caller-given prefix joined by an underscore. An empty name
 * writes nothing in both forms.
 */
namespace Stats.StatsCompiler.Field
{
using System.IO;
using BelraLor.Attributes;
using StatsDataModel.Stats.Fields;

[ModelType(typeof(NameStatObjectField))]
public sealed class NameStatObjectFieldCompiler : StatObjectFieldCompiler
{
	private static readonly string newEntryTag = "new entry";

	public NameStatObjectFieldCompiler(StatsDataModel.Stats.Fields.StatObjectField statObjectField)
		:
			base(statObjectField)
	{
		// The type check at construction keeps the casts in both Compile overloads valid.
		if (!(statObjectField is StatsDataModel.Stats.Fields.NameStatObjectField))
		{
			throw new InvalidDataException("statObjectField");
		}
	}

	public override void Compile(StreamWriter streamWriter)
	{
		var nameField = (StatsDataModel.Stats.Fields.NameStatObjectField)this.statObjectField;
		if (nameField.IsContentEmpty)
		{
			return;
		}

		streamWriter.WriteLine(string.Format("{0} \"{1}\"", newEntryTag, nameField.StatObjectName));
	}

	public void Compile(StreamWriter streamWriter, string prefix)
	{
		var nameField = (StatsDataModel.Stats.Fields.NameStatObjectField)this.statObjectField;
		if (nameField.IsContentEmpty)
		{
			return;
		}

		// For example, prefix Potion and name Heal give new entry "Potion_Heal".
		streamWriter.WriteLine(string.Format("{0} \"{1}_{2}\"", newEntryTag, prefix, nameField.StatObjectName));
	}
}
}
