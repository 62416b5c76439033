/*
 * Writes a new skillset line naming the referenced object, for example new skillset "A", and
 * writes nothing for an empty field. The constructor accepts only a NameStatObjectField, so the
 * cast in Compile holds.
 */
using System.IO;
using BelraLor.Attributes;
using Stats.StatsDataModel.Stats.Fields;

namespace Stats.StatsCompiler.Field.SkillSet
{
	[ModelType(typeof(NameStatObjectField))]
	public sealed class NameSkillSetFieldCompiler : SkillSetFieldCompiler
	{
		public NameSkillSetFieldCompiler(NameStatObjectField statObjectField)
			: base(statObjectField)
		{}

		public override void Compile(StreamWriter streamWriter)
		{
			var nameField = (NameStatObjectField)statObjectField;

			if (nameField.IsContentEmpty)
				return;

			streamWriter.WriteLine(string.Format("new skillset \"{0}\"", nameField.StatObjectName));
		}
	}
}
