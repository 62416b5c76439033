/*
 * Writes a name field as a data line of export name and referenced object name. Unlike the
 * integer, string and enumeration crime compilers, an empty field writes no line at all.
 */
using BelraLor.Attributes;
using Stats.StatsDataModel.Stats.Fields;

namespace Stats.StatsCompiler.Field.Crimes
{
	[ModelType(typeof(NameStatObjectField))]
	public sealed class NameCrimeFieldCompiler : CrimeFieldCompiler
	{
		public NameCrimeFieldCompiler(NameStatObjectField field) : base(field)
		{}

		public override void Compile(System.IO.StreamWriter streamWriter)
		{
			if (field.IsContentEmpty)
				return;

			streamWriter.WriteLine(string.Format("{0} \"{1}\" \"{2}\"", DataTag, field.StatObjectFieldDefinition.ExportName, ((NameStatObjectField)field).StatObjectName));
		}
	}
}
