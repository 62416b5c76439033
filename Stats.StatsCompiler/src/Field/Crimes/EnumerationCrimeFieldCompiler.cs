/*
 * Writes an enumeration field as a data line with its export name and the selected item's Value.
 * An empty field still writes the line with an empty quoted value, so the export name appears
 * either way.
 */
using BelraLor.Attributes;
using Stats.StatsDataModel.Stats.Fields;

namespace Stats.StatsCompiler.Field.Crimes
{
	[ModelType(typeof(EnumerationStatObjectField))]
	public sealed class EnumerationCrimeFieldCompiler : CrimeFieldCompiler
	{
		public EnumerationCrimeFieldCompiler(EnumerationStatObjectField field) : base(field)
		{}

		public override void Compile(System.IO.StreamWriter streamWriter)
		{
			streamWriter.WriteLine(field.IsContentEmpty
				? string.Format("{0} \"{1}\" \"\"", DataTag, field.StatObjectFieldDefinition.ExportName)
				: string.Format("{0} \"{1}\" \"{2}\"", DataTag, field.StatObjectFieldDefinition.ExportName, ((EnumerationStatObjectField)field).Value.Value));
		}
	}
}
