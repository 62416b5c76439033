/*
 * Writes a single key line that pairs the object's name with its Value field, for example key
 * "Name","Value". Nothing is written when Value is empty.
 */
using System.IO;
using Stats.StatsCompiler.Attributes;
using Stats.StatsDataModel.Stats.Fields;

namespace Stats.StatsCompiler.StatObject
{
	[ExportTypeName("ExtraData")]
	public sealed class ExtraDataStatObjectCompiler : StatObjectCompiler
	{
		#region Constants

		private const string KeyTag              = "key";
		private const string ValueFieldName      = "Value";

		#endregion

		public ExtraDataStatObjectCompiler(StatsDataModel.Stats.Object.StatObject statObject) : base(statObject)
		{
		}

		public override void Compile(StreamWriter streamWriter)
		{
			// Both fields are read with the indexer, so Name and Value must exist. Name must be a
			// NameStatObjectField, because the as-cast yields null otherwise.
			var nameField = statObject.Container.Items["Name"] as NameStatObjectField;
			var value     = statObject.Container.Items[ValueFieldName];

			if(!value.IsContentEmpty)
			{
				streamWriter.WriteLine(string.Format("{0} \"{1}\",\"{2}\"", KeyTag, nameField.StatObjectName, value.ValueAsString));
			}
		}
	}
}
