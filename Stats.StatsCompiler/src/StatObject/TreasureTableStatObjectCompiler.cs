/*
 * Writes a treasure table stat object in three optional parts. First, a top-level object writes
 * each field typed TreasureTableField through the factory's treasure-table compiler, which opens
 * the table. Next, a non-empty DropCount opens a subtable with its value, followed by StartLevel
 * and EndLevel when they have content. Last, a non-empty ObjectCategory writes one object category
 * line with a count for each frequency or item-type column.
 */
namespace Stats.StatsCompiler.StatObject
{
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Stats.StatsCompiler.Field;
using StatsDataModel.Stats.Definitions.Fields;
using StatsDataModel.Stats.Fields;
using StatsDataModel.Stats.Object;

public sealed class TreasureTableStatObjectCompiler
{
	public TreasureTableStatObjectCompiler(StatsDataModel.Stats.Object.StatObject statObject)
	{
		if (statObject == null)
		{
			throw new ArgumentNullException("statObject");
		}
		this.statObject = statObject;
	}

	public void Compile(StreamWriter streamWriter)
	{
		// Sub-stats skip these fields and write only the subtable and category parts below.
		if (!this.statObject.IsSubStat)
		{
			// These fields are taken in the container's enumeration order, not sorted by index.
			var nameFields = this.statObject.Container.Items.Values.Where((StatObjectField field) => field.StatObjectFieldDefinition.ExportType == TreasureTableFieldExportName);
			foreach (var nameField in nameFields)
			{
				StatObjectFieldCompilerFactory<TreasureTableFieldCompiler>.Create(nameField).Compile(streamWriter);
			}
		}

		StatObjectField subTableField = null;

		if (this.statObject.Container.Items.TryGetValue(SubTableFieldName, out subTableField) && subTableField != null && !subTableField.IsContentEmpty)
		{
			// For example, DropCount 1 gives new subtable "1".
			streamWriter.WriteLine(string.Format("{0} \"{1}\"", SubTableTag, (subTableField as StringStatObjectField).Value));
			StatObjectField startLevelField = null;
			if (this.statObject.Container.Items.TryGetValue(StartLevelFieldName, out startLevelField) && !startLevelField.IsContentEmpty)
			{
				StatObjectFieldCompilerFactory<TreasureTableFieldCompiler>.Create(startLevelField).Compile(streamWriter);
			}

			StatObjectField endLevelField = null;
			if (this.statObject.Container.Items.TryGetValue(EndLevelFieldName, out endLevelField) && !endLevelField.IsContentEmpty)
			{
				StatObjectFieldCompilerFactory<TreasureTableFieldCompiler>.Create(endLevelField).Compile(streamWriter);
			}
		}

		StatObjectField objCategoryField = null;
		if (this.statObject.Container.Items.TryGetValue(ObjectCategoryFieldName, out objCategoryField) && !objCategoryField.IsContentEmpty)
		{
			List<string> frequencies = new List<string>();
			// Columns come from the definition, not from the object, so every Frequency or
			// ItemType column appears in index order even when the object lacks that field.
			var definitions = this.statObject.Definition.Container.Items.Values.Where((StatObjectFieldDefinition definition) => definition.ExportName == FrequencyFieldName || definition.ExportType == "ItemType").OrderBy((StatObjectFieldDefinition definition) => definition.Index);
			foreach (var definition in definitions)
			{
				StatObjectField intObjectField = null;
				if (this.statObject.Container.Items.TryGetValue(definition.Name, out intObjectField) && !intObjectField.IsContentEmpty)
				{
					frequencies.Add(((IntegerStatObjectField)intObjectField).Value.ToString());
				}
				else
				{
					// A missing or empty column is written as 0, which keeps each later count in
					// its column's position.
					frequencies.Add("0");
				}
			}

			// For example, category Weapon with counts 2, none and 5 gives object category
			// "Weapon",2,0,5.
			streamWriter.WriteLine(string.Format("{0} \"{1}\",{2}", ObjectCategoryTag, (objCategoryField as StringStatObjectField).Value, string.Join(",", frequencies)));
		}
	}

	private readonly StatsDataModel.Stats.Object.StatObject statObject;
	private const string ObjectCategoryTag = "object category";
	private const string SubTableTag = "new subtable";
	private const string TreasureTableFieldExportName = "TreasureTableField";
	private const string SubTableFieldName = "DropCount";
	private const string ObjectCategoryFieldName = "ObjectCategory";
	private const string StartLevelFieldName = "StartLevel";
	private const string EndLevelFieldName = "EndLevel";
	private const string FrequencyFieldName = "Frequency";
}
}
