/*
 * Writes an enumeration list field as a single cell. It writes the empty-inherited marker when the
 * inherited value is cleared, nothing when content is empty, and otherwise every item's value
 * joined by the list separator.
 */
using System.IO;
using System.Linq;
using BelraLor.Attributes;
using Stats.StatsDataModel.Stats.Fields;

namespace Stats.Stats2ExcelCompiler.Field
{
	[ModelTypeAttribute(typeof(EnumerationListStatObjectField))]
	public sealed class EnumerationListStatObjectFieldToExcelCompiler : StatObjectFieldToExcelCompiler
	{
		public EnumerationListStatObjectFieldToExcelCompiler(StatsDataModel.Stats.Fields.EnumerationListStatObjectField statObjectField) : base(statObjectField)
		{
		}

		public override void Compile(TextWriter writer)
		{
			var field = (EnumerationListStatObjectField) statObjectField;
			if (field.IsInheritedValueCleared)
			{
				writer.Write(StatsDataModel.Stats.Fields.StatObjectField.EmptyInheritedFieldValue);
				return;
			}
			if (!field.IsContentEmpty)
			{
				// Join puts the separator only between values, in the order of Items: items A and
				// B give A, then the separator, then B, with nothing after B.
				writer.Write(string.Join(StatsDataModel.Stats.Fields.EnumerationListStatObjectField.Separator.ToString(), field.Items.Select(item => item.Value)));
			}
		}
	}
}
