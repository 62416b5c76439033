/*
 * Writes a string field as a param line of export name and value. An empty field is skipped, so it
 * leaves no param line rather than one with an empty value.
 */
using System.IO;
using BelraLor.Attributes;
using Stats.StatsDataModel.Stats.Fields;

namespace Stats.StatsCompiler.Field.DeltaModifier
{
	[ModelType(typeof(StringStatObjectField))]
	public sealed class StringDeltaModifierFieldCompiler : DeltaModifierFieldCompiler
	{
		public StringDeltaModifierFieldCompiler(StringStatObjectField field) : base(field)
		{}

		public override void Compile(StreamWriter streamWriter)
		{
			if (field.IsContentEmpty)
				return;

			streamWriter.WriteLine(string.Format("{0} \"{1}\" \"{2}\"", ParamTag, field.StatObjectFieldDefinition.ExportName, ((StringStatObjectField) field).Value));
		}
	}
}
