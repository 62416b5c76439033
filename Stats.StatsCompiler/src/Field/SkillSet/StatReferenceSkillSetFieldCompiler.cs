/*
 * Writes an add skill line with the referenced object's name, such as add skill "A", and writes
 * nothing when the field is empty. The constructor only takes a StatReferenceStatObjectField, so
 * the cast holds.
 */
using System.IO;
using Stats.StatsDataModel.Stats.Fields;
using BelraLor.Attributes;

namespace Stats.StatsCompiler.Field.SkillSet
{
	[ModelType(typeof(StatReferenceStatObjectField))]
	public sealed class StatReferenceSkillSetFieldCompiler : SkillSetFieldCompiler
	{
		public StatReferenceSkillSetFieldCompiler(StatReferenceStatObjectField statObjectField)
			: base(statObjectField)
		{}

		public override void Compile(StreamWriter streamWriter)
		{
			var nameField = (StatReferenceStatObjectField)statObjectField;

			if (nameField.IsContentEmpty)
				return;

			streamWriter.WriteLine(string.Format("{0} \"{1}\"", SkillTag, nameField.StatObjectName));
		}
	}
}
