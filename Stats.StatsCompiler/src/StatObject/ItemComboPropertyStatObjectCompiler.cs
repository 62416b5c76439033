/*
 * Writes an item combo property. For an object that is not a sub-stat, it writes a header with the
 * name, when the name is not empty, and then every compiled PropertyField field in index order.
 * For any object, it then writes an entry header followed by its compiled PropertyEntryField
 * fields, but only if there are some. Translated strings are written directly as data lines, and
 * other fields go through StatObjectFieldCompiler.
 */
using System;
using System.IO;
using System.Linq;
using Stats.StatsCompiler.Attributes;
using Stats.StatsCompiler.Field;
using Stats.StatsDataModel.Stats.Fields;

namespace Stats.StatsCompiler.StatObject
{
	[ExportTypeName("ItemComboProperty")]
	public sealed class ItemComboPropertyStatObjectCompiler : StatObjectCompiler
	{
		#region Constants

		private const string PropertyHeaderTag       = "new ItemComboProperty";
		private const string EntryHeaderTag          = "new ItemComboPropertyEntry";
		private const string PropertyEntryTag        = "PropertyEntryField";
		private const string PropertyTag             = "PropertyField";

		#endregion

		public ItemComboPropertyStatObjectCompiler(StatsDataModel.Stats.Object.StatObject statObject) : base(statObject)
		{
		}

		public override void Compile(StreamWriter streamWriter)
		{
			if(!statObject.IsSubStat)
			{
				// Name is read with the indexer, so it must exist. The cast in the header line
				// also requires it to be a NameStatObjectField.
				var nameField = statObject.Container.Items["Name"];

				// An empty name drops only the header; the property fields are still written.
				if(!nameField.IsContentEmpty)
				{
					streamWriter.WriteLine(string.Format("{0} \"{1}\"", PropertyHeaderTag, ((NameStatObjectField) nameField).StatObjectName));
				}

				var statObjectFieldDefinitionList = statObject.Container.Items.Values
															.Where(field => field.StatObjectFieldDefinition.IsCompiled &&
																															field != nameField &&
																															field.StatObjectFieldDefinition.ExportType == PropertyTag)
															.OrderBy(field => field.Index)
															.ToList();

				statObjectFieldDefinitionList.ForEach(field =>
				{
					if(field is TranslatedStringStatObjectField)
					{
						// A field marked as cleared writes its export name with empty quotes. An
						// empty field that is not marked writes nothing.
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

			// This list is also built for sub-stats, so a sub-stat writes only the entry block.
			var propertyEntryStatObjectFieldList = statObject.Container.Items.Values
														.Where(field => field.StatObjectFieldDefinition.IsCompiled &&
																														field.StatObjectFieldDefinition.ExportType == PropertyEntryTag)
														.OrderBy(field => field.Index)
														.ToList();

			// With no entry fields, not even the entry header is written.
			if(propertyEntryStatObjectFieldList.Any())
			{
				streamWriter.WriteLine(string.Format("{0}", EntryHeaderTag));

				propertyEntryStatObjectFieldList.ForEach(field =>
				{
					var fieldCompiler = StatObjectFieldCompilerFactory<StatObjectFieldCompiler>.Create(field);
					fieldCompiler.Compile(streamWriter);
				});
			}
		}
	}
}
