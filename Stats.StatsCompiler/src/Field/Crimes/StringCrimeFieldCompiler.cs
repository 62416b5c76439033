/*
 * Writes a string field as a data line of export name and value. When the field is empty the line
 * is still written with an empty quoted value, as in the integer and enumeration crime compilers.
 */
using BelraLor.Attributes;
using Stats.StatsDataModel.Stats.Fields;

namespace Stats.StatsCompiler.Field.Crimes
{
	[ModelType(typeof(StringStatObjectField))]
	public sealed class StringCrimeFieldCompiler : CrimeFieldCompiler
	{
		public StringCrimeFieldCompiler(StringStatObjectField field) : base(field)
		{}

		public override void Compile(System.IO.StreamWriter streamWriter)
		{
			streamWriter.WriteLine(field.IsContentEmpty
				? string.Format("{0} \"{1}\" \"\"", DataTag, field.StatObjectFieldDefinition.ExportName)
				: string.Format("{0} \"{1}\" \"{2}\"", DataTag, field.StatObjectFieldDefinition.ExportName, ((StringStatObjectField)field).Value));
		}
	}
}
