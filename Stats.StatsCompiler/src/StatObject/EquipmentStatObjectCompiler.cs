/*
 * Writes every non-internal field of the stat object, sorted by field index, through
 * EquipmentFieldCompiler. It has no sub-stat check and writes no header of its own, so the field
 * compilers produce all the output.
 */
using System.IO;
using System.Linq;
using Stats.StatsCompiler.Attributes;
using Stats.StatsCompiler.Field;
using Stats.StatsDataModel.Stats.Fields;

namespace Stats.StatsCompiler.StatObject
{
	[ExportTypeName("Equipment")]
	public class EquipmentStatObjectCompiler : StatObjectCompiler
	{
		public EquipmentStatObjectCompiler(StatsDataModel.Stats.Object.StatObject statObject) : base(statObject)
		{
		}

		public override void Compile(StreamWriter streamWriter)
		{
			var statObjectFieldList = statObject.Container.NonInternalItems
												.OrderBy(item => item.Index)
												.ToList();

			statObjectFieldList.ForEach(field =>
			{
				var fieldCompiler = StatObjectFieldCompilerFactory<EquipmentFieldCompiler>.Create(field);
				fieldCompiler.Compile(streamWriter);
			});
		}
	}
}
