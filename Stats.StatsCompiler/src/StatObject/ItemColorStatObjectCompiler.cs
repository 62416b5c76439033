/*
 * Writes one new itemcolor line whose four positions come from the object's fields, sorted by
 * index and rendered by ItemColorFieldCompiler.
 */
using System.IO;
using System.Linq;
using Stats.StatsCompiler.Attributes;
using Stats.StatsCompiler.Field;
using Stats.StatsCompiler.Field.ItemColor;
using Stats.StatsDataModel.Stats.Fields;

namespace Stats.StatsCompiler.StatObject
{
	[ExportTypeName("ItemColor")]
	public sealed class ItemColorStatObjectCompiler : StatObjectCompiler
	{
		#region Constants

		private const string CompiledString = "new itemcolor {0},{1},{2},{3}";

		#endregion

		public ItemColorStatObjectCompiler(StatsDataModel.Stats.Object.StatObject statObject) : base(statObject)
		{
		}

		public override void Compile(StreamWriter streamWriter)
		{
			var fieldItems = statObject.Container.Items.Values.OrderBy(item => item.Index).ToList();

			// Null strings are dropped first, and the rest fill {0} to {3} by position. At least
			// four must remain for the format to succeed, and any beyond the fourth are ignored.
			streamWriter.WriteLine(CompiledString,
									fieldItems.Select(
										field =>
										{
											var itemColorFieldCompiler = StatObjectFieldCompilerFactory<ItemColorFieldCompiler>.Create(field);
											return itemColorFieldCompiler.GetCompiledString();
										}).Where(item => item != null).ToArray());
		}
	}
}
