/*
 * Base for stat object field compilers. It keeps the field to compile, refuses null, and provides
 * the data tag that the data-line subclasses put first on each line.
 */
namespace Stats.StatsCompiler.Field
{
using System;
using System.IO;
using StatsDataModel.Stats.Fields;

public abstract class StatObjectFieldCompiler
{
	public static readonly string DataTag = "data";

	public abstract void Compile(StreamWriter stream);
	protected StatObjectFieldCompiler(StatsDataModel.Stats.Fields.StatObjectField statObjectField)
	{
		if (statObjectField == null)
		{
			throw new NullReferenceException("statObjectField");
		}
		this.statObjectField = statObjectField;
	}

	protected StatsDataModel.Stats.Fields.StatObjectField statObjectField;
}
}
