/*
 * Writes a referenced stat object as two lines: add equipmentgroup, then add equipment entry with
 * the object name. An empty field writes neither line.
 */
using System.IO;
using BelraLor.Attributes;
using Stats.StatsDataModel.Stats.Fields;

namespace Stats.StatsCompiler.Field.Equipment
{
	[ModelType(typeof(StatReferenceStatObjectField))]
	public sealed class StatReferenceEquipmentFieldCompiler : EquipmentFieldCompiler
	{
		private const string equipmentGroupTag = "add equipmentgroup";
		private const string newEntryTag = "add equipment entry";

		public StatReferenceEquipmentFieldCompiler(StatObjectField statObjectField)
			: base(statObjectField)
		{}

		public override void Compile(StreamWriter streamWriter)
		{
			var statReferenceField = (StatReferenceStatObjectField)statObjectField;

			if (statReferenceField.IsContentEmpty)
				return;

			// The group line is written immediately before each entry, so two non-empty fields
			// produce two group lines, each followed by its own entry.
			streamWriter.WriteLine(equipmentGroupTag);
			streamWriter.WriteLine(string.Format("{0} \"{1}\"", newEntryTag, statReferenceField.StatObjectName));
		}
	}
}
