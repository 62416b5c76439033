/*
 * Writes a new deltamod line carrying the referenced object name. The field's export name is not
 * written, and an empty field writes nothing.
 */
using System.IO;
using BelraLor.Attributes;
using Stats.StatsDataModel.Stats.Fields;

namespace Stats.StatsCompiler.Field.DeltaModifier
{
	[ModelType(typeof(NameStatObjectField))]
	public sealed class NameDeltaModifierFieldCompiler : DeltaModifierFieldCompiler
	{
		private const string NewModifierTag = "new deltamod";

		public NameDeltaModifierFieldCompiler(NameStatObjectField field) : base(field)
		{}

		public override void Compile(StreamWriter streamWriter)
		{
			if(field.IsContentEmpty)
				return;

			streamWriter.WriteLine(string.Format("{0} \"{1}\"", NewModifierTag, ((NameStatObjectField)field).StatObjectName));
		}
	}
}
