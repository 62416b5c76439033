/*
 * Returns the referenced object name wrapped in double quotes, for example "A" for name A. Returns
 * null when the field has no content.
 */
using BelraLor.Attributes;
using Stats.StatsDataModel.Stats.Fields;

namespace Stats.StatsCompiler.Field.ItemColor
{
	[ModelType(typeof(NameStatObjectField))]
	public sealed class NameItemColorFieldCompiler : ItemColorFieldCompiler
	{
		public NameItemColorFieldCompiler(StatObjectField field)
			: base(field)
		{}

		public override string GetCompiledString()
		{
			if (Field.IsContentEmpty)
				return null;

			var nameField = (NameStatObjectField) Field;
			return string.Format("\"{0}\"", nameField.StatObjectName);
		}
	}
}
