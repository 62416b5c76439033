/*
 * Writes an integer field as a data line of export name and quoted value, such as data "N" "5"; an
 * empty field still emits the line with "" as the value.
 */
using BelraLor.Attributes;
using Stats.StatsDataModel.Stats.Fields;

namespace Stats.StatsCompiler.Field.Crimes
{
	[ModelType(typeof(IntegerStatObjectField))]
	public sealed class IntegerCrimeFieldCompiler : CrimeFieldCompiler
	{
		public IntegerCrimeFieldCompiler(IntegerStatObjectField field) : base(field)
		{}

		public override void Compile(System.IO.StreamWriter streamWriter)
		{
			streamWriter.WriteLine(field.IsContentEmpty
				? string.Format("{0} \"{1}\" \"\"", DataTag, field.StatObjectFieldDefinition.ExportName)
				: string.Format("{0} \"{1}\" \"{2}\"", DataTag, field.StatObjectFieldDefinition.ExportName, ((IntegerStatObjectField)field).Value));
		}
	}
}
