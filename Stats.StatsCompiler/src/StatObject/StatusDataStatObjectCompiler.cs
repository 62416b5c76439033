/*
 * Compiles a status stat object in a fixed order. It writes the new entry line from the Name
 * field, the type line from the owning definition's export type, and a StatusType data line
 * derived from the definition name. It then writes the Using field if present, and every other
 * compiled field in index order through the compiler the factory picks. Name and Using are left
 * out of that last step so they are not written twice.
 */
namespace Stats.StatsCompiler.StatObject
{
using System;
using System.IO;
using System.Linq;
using Stats.StatsCompiler.Attributes;
using Stats.StatsCompiler.Field;
using StatsDataModel.Stats.Fields;
using StatsDataModel.Stats.Object;

[ExportTypeName("StatusData")]
public sealed class StatusDataStatObjectCompiler : StatObjectCompiler
{
	public StatusDataStatObjectCompiler(StatsDataModel.Stats.Object.StatObject statObject)
		:
			base(statObject)
	{
	}

	public override void Compile(StreamWriter streamWriter)
	{
		var nameField = this.statObject.Container.Items["Name"];
		new NameStatObjectFieldCompiler(nameField).Compile(streamWriter);
		streamWriter.WriteLine(string.Format("{0} \"{1}\"", StatObjectCompiler.typeTag, this.statObject.Owner.Owner.StatObjectDefinition.ExportType));
		StatObjectField usingField = null;

		// Replace removes every Status_ occurrence from the definition name; for example,
		// Status_BURNING gives data "StatusType" "BURNING".
		string statusInName = this.statObject.Definition.Name.Replace("Status_", "");
		streamWriter.WriteLine(string.Format("{0} \"{1}\" \"{2}\"", StatObjectCompiler.dataTag, statusType, statusInName));
		if (this.statObject.Container.Items.TryGetValue("Using", out usingField))
		{
			new BaseClassStatObjectFieldCompiler(usingField).Compile(streamWriter);
		}

		// Only fields whose definition is marked IsCompiled are written, and they are sorted by
		// Index, not by container order.
		this.statObject.Container.Items.Values.Where((StatObjectField field) => field.StatObjectFieldDefinition.IsCompiled && field != nameField && field != usingField).OrderBy((StatObjectField field) => field.Index).ToList().ForEach((StatObjectField field) => StatObjectFieldCompilerFactory<StatObjectFieldCompiler>.Create(field).Compile(streamWriter));
	}

	private const string statusType = "StatusType";
}
}
