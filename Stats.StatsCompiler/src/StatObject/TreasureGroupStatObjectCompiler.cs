/*
 * Writes a treasure group stat object as up to four lines: CategoryMap, WeaponCounter,
 * SkillbookCounter and ArmorCounter, in that order. For each line, the fields whose definition
 * export type matches that line's tag are taken in index order. Each is turned into a string by
 * the treasure-group compiler the factory picks, nulls are dropped, and the first two strings fill
 * the line's placeholders.
 */
namespace Stats.StatsCompiler.StatObject
{
using System.IO;
using System.Linq;
using Stats.StatsCompiler.Attributes;
using Stats.StatsCompiler.Field;
using Stats.StatsCompiler.Field.TreasureGroup;
using StatsDataModel.Stats.Fields;
using StatsDataModel.Stats.Object;

[ExportTypeName("TreasureGroups")]
public sealed class TreasureGroupStatObjectCompiler : StatObjectCompiler
{
	public TreasureGroupStatObjectCompiler(StatsDataModel.Stats.Object.StatObject statObject)
		:
			base(statObject)
	{
	}

	public override void Compile(StreamWriter streamWriter)
	{
		Compile(streamWriter, CategoryMapCompiledString, CategoryMapFieldTag);
		Compile(streamWriter, WeaponCounterCompiledString, WeaponCounterFieldTag);
		Compile(streamWriter, SkillbookCounterCompiledString, SkillbookCounterFieldTag);
		Compile(streamWriter, ArmorCounterCompiledString, ArmorCounterFieldTag);
	}

	private void Compile(StreamWriter streamWriter, string compiledString, string fieldExportType)
	{
		// Fields whose compiler returns null are removed before counting, so they neither fill a
		// placeholder nor count toward the minimum of two.
		var statFields = this.statObject.Container.Items.Values.Where((StatObjectField field) => field.StatObjectFieldDefinition.ExportType == fieldExportType).OrderBy((StatObjectField field) => field.Index).Select((StatObjectField field) => StatObjectFieldCompilerFactory<Field.TreasureGroup.TreasureGroupFieldCompiler>.Create(field).GetCompiledString()).Where((string item) => item != null).ToArray();
		// A group with fewer than two compiled fields writes nothing rather than a partial line.
		if (statFields.Length >= 2)
		{
			// The string array becomes the format arguments. Only {0} and {1} exist, so a third or
			// later string is ignored. For example, strings 1 and 5 give WeaponCounter 1,5.
			streamWriter.WriteLine(compiledString, statFields);
		}
	}

	private const string CategoryMapCompiledString = "CategoryMap {0},{1}";
	private const string WeaponCounterCompiledString = "WeaponCounter {0},{1}";
	private const string ArmorCounterCompiledString = "ArmorCounter {0},{1}";
	private const string SkillbookCounterCompiledString = "SkillbookCounter {0},{1}";
	private const string CategoryMapFieldTag = "CategoryMapField";
	private const string WeaponCounterFieldTag = "WeaponCounterField";
	private const string ArmorCounterFieldTag = "ArmorCounterField";
	private const string SkillbookCounterFieldTag = "SkillbookCounterField";
}
}
