/*
 * Writes an integer field as a param line of export name and value, such as param "N" "5". An
 * empty field writes nothing, so no param line appears for it.
 */
using System.IO;
using BelraLor.Attributes;
using Stats.StatsDataModel.Stats.Fields;

namespace Stats.StatsCompiler.Field.DeltaModifier
{
	[ModelType(typeof(IntegerStatObjectField))]
	public sealed class IntegerDeltaModifierFieldCompiler : DeltaModifierFieldCompiler
	{
		public IntegerDeltaModifierFieldCompiler(IntegerStatObjectField field) : base(field)
		{}

		public override void Compile(StreamWriter streamWriter)
		{
			if (field.IsContentEmpty)
				return;

			streamWriter.WriteLine(string.Format("{0} \"{1}\" \"{2}\"", ParamTag, field.StatObjectFieldDefinition.ExportName, ((IntegerStatObjectField)field).Value));
		}
	}
}
