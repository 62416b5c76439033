/*
 * Writes a string field as a data line of export name and value. If the inherited value was
 * cleared, the line is written with an empty value; an otherwise empty field writes nothing.
 */
using System.IO;
using BelraLor.Attributes;
using Stats.StatsDataModel.Stats.Fields;

namespace Stats.StatsCompiler.Field
{
	[ModelType(typeof(StringStatObjectField))]
	public sealed class StringStatObjectFieldCompiler : StatObjectFieldCompiler
	{
		public StringStatObjectFieldCompiler(StatObjectField statObjectField)
			: base(statObjectField)
		{
			if (!(statObjectField is StringStatObjectField))
				throw new InvalidDataException("statObjectField");
		}

		public override void Compile(StreamWriter streamWriter)
		{
			var stringStatObjectField = (StringStatObjectField)statObjectField;

			// This check runs before IsContentEmpty. If a cleared field is also content-empty,
			// swapping the two checks would drop its data "N" "" line.
			if (stringStatObjectField.IsInheritedValueCleared)
			{
				streamWriter.WriteLine(string.Format("{0} \"{1}\" \"\"", DataTag, stringStatObjectField.StatObjectFieldDefinition.ExportName));
				return;
			}

			if (stringStatObjectField.IsContentEmpty)
				return;

			streamWriter.WriteLine(string.Format("{0} \"{1}\" \"{2}\"", DataTag, stringStatObjectField.StatObjectFieldDefinition.ExportName, stringStatObjectField.Value));
		}
	}
}
