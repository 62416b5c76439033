/*
 * Writes a crime entry for a stat object. For an object that is not a sub-stat, it first writes a
 * header with the object's name and type, then each field whose definition export type is
 * CrimeField, in definition index order, through CrimeFieldCompiler. Every object, sub-stat or
 * not, then gets exactly one crime reaction line. That line holds one quoted value for each
 * CrimeActionField definition, so every slot keeps its position.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Stats.StatsCompiler.Attributes;
using Stats.StatsCompiler.Field;
using Stats.StatsCompiler.Field.Crimes;
using Stats.StatsDataModel.Stats.Fields;
using Stats.StatsDataModel.Stats.Object;

namespace Stats.StatsCompiler.StatObject
{
	[ExportTypeName("Crimes")]
	public class CrimeStatObjectCompiler : StatObjectCompiler
	{
		#region Constants

		private const string Tag                    = "type";
		private const string CrimeActionTag         = "object crimereaction";
		private const string CrimeFieldExportType   = "CrimeField";
		private const string CrimeActionFieldExportType  = "CrimeActionField";

		#endregion

		public CrimeStatObjectCompiler(StatsDataModel.Stats.Object.StatObject statObject) :base(statObject)
		{
		}

		public override void Compile(StreamWriter streamWriter)
		{
			// Sub-stats skip the header and crime fields and emit only the reaction line below.
			if(!statObject.IsSubStat)
			{
				streamWriter.WriteLine(string.Format("new entry \"{0}\"", statObject.Name));
				streamWriter.WriteLine(string.Format("{0} \"Crime\"", Tag));

				var statObjectFieldDefinitionList = statObject.Container.Items.Values
															  .Where(field => field.StatObjectFieldDefinition.ExportType == CrimeFieldExportType)
															  .OrderBy(field => field.StatObjectFieldDefinition.Index)
															  .ToList();

				statObjectFieldDefinitionList.ForEach(field =>
				{
					var fieldCompiler = StatObjectFieldCompilerFactory<CrimeFieldCompiler>.Create(field);
					fieldCompiler.Compile(streamWriter);
				});
			}

			var actionFieldsValueList = new List<string>();

			// The loop walks the definitions, not the object's fields, so every action slot is
			// written even when the object lacks that field.
			var actionFieldsList = statObject.Definition.Container.Items.Values
											 .Where(definition => definition.ExportType == CrimeActionFieldExportType)
											 .OrderBy(definition => definition.Index)
											 .ToList();

			actionFieldsList.ForEach(definition =>
			{
				StatObjectField fieldItem = null;

				// A missing or empty field still takes its slot as "". For example, three action
				// definitions with only the second one set give "","x","".
				if(statObject.Container.Items.TryGetValue(definition.Name, out fieldItem) && !fieldItem.IsContentEmpty)
				{
					actionFieldsValueList.Add(string.Format("\"{0}\"", fieldItem.ValueAsString));
				}
				else
				{
					actionFieldsValueList.Add("\"\"");
				}
			});

			streamWriter.WriteLine(string.Format("{0} {1}", CrimeActionTag, string.Join(",", actionFieldsValueList)));
		}
	}
}
