/*
 * Returns a color field's value in double quotes with its first character dropped, or null when
 * the field is empty.
 */
using BelraLor.Attributes;
using Stats.StatsDataModel.Stats.Fields;

namespace Stats.StatsCompiler.Field.ItemColor
{
	[ModelType(typeof(ColorStatObjectField))]
	public sealed class ColorItemColorFieldCompiler : ItemColorFieldCompiler
	{
		public ColorItemColorFieldCompiler(StatObjectField field)
			: base(field)
		{}

		public override string GetCompiledString()
		{
			if (Field.IsContentEmpty)
				return null;

			var colorField = (ColorStatObjectField) Field;
			// Remove(0, 1) drops only the first character: a value "xyz" gives "yz", which is
			// returned as "\"yz\"".
			var value = colorField.Value.Remove(0, 1);
			return string.Format("\"{0}\"", value);
		}
	}
}
