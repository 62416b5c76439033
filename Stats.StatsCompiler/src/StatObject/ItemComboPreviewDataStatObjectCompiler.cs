/*
 * Writes a crafting preview data block, but only when the Name and Type fields are both present,
 * of the expected types and not empty. The block starts with a header carrying the name, then a
 * type line, then a data line for the name. After that comes every other compiled field in index
 * order. Translated strings are written directly as data lines, and all other fields go through
 * StatObjectFieldCompiler.
 */
using System;
using System.IO;
using System.Linq;
using Stats.StatsCompiler.Attributes;
using Stats.StatsCompiler.Field;
using Stats.StatsDataModel.Stats.Fields;

namespace Stats.StatsCompiler.StatObject
{
	[ExportTypeName("ItemComboPreviewData")]
	public sealed class ItemComboPreviewDataStatObjectCompiler : StatObjectCompiler
	{
		#region Constants

		private const string TypeFieldName = "Type";

		#endregion

		public ItemComboPreviewDataStatObjectCompiler(StatsDataModel.Stats.Object.StatObject statObject) : base(statObject)
		{
		}

		public override void Compile(StreamWriter streamWriter)
		{
			// Both fields are read with the indexer, so they must exist. A field of another type
			// turns into null through the as-cast, and the check below then writes nothing at all.
			var nameField = statObject.Container.Items["Name"] as NameStatObjectField;
			var typeField = statObject.Container.Items[TypeFieldName] as StringStatObjectField;

			if(nameField != null && typeField != null)
			{
				if(!nameField.IsContentEmpty && !typeField.IsContentEmpty)
				{
					streamWriter.WriteLine(string.Format("new CraftingPreviewData \"{0}\"", nameField.StatObjectName));
					streamWriter.WriteLine(string.Format("type \"{0}\"", typeField.Value));
					streamWriter.WriteLine(string.Format("{0} \"{1}\" \"{2}\"", StatObjectFieldCompiler.DataTag, nameField.StatObjectFieldDefinition.ExportName, nameField.StatObjectName));

					var statObjectFieldDefinitionList = statObject.Container.Items.Values.Where(field => field.StatObjectFieldDefinition.IsCompiled &&
																										 field != nameField &&
																										 field != typeField)
																					.OrderBy(field => field.Index)
																					.ToList();

					statObjectFieldDefinitionList.ForEach(field =>
					{
						if(field == nameField)
						{
							streamWriter.WriteLine(string.Format("{0}", StatObjectFieldCompiler.DataTag));
						}

						if(field is TranslatedStringStatObjectField)
						{
							// A field marked as cleared writes its export name with empty quotes.
							// An empty field that is not marked writes no line.
							if(field.IsInheritedValueCleared)
							{
								streamWriter.WriteLine(string.Format("{0} \"{1}\" \"\"", StatObjectFieldCompiler.DataTag, field.StatObjectFieldDefinition.ExportName));
							}
							else if(!field.IsContentEmpty)
							{
								streamWriter.WriteLine(string.Format("{0} \"{1}\" \"{2}\"", StatObjectFieldCompiler.DataTag, field.StatObjectFieldDefinition.ExportName, field.ValueAsString));
							}
						}
						else
						{
							var fieldCompiler = StatObjectFieldCompilerFactory<StatObjectFieldCompiler>.Create(field);
							fieldCompiler.Compile(streamWriter);
						}
					});
				}
			}
		}
	}
}
