/*
 * Base for equipment field compilers. It holds the field to compile, rejects null at construction,
 * and leaves the output format to each subclass's Compile.
 */
namespace Stats.StatsCompiler.Field
{
using System;
using System.IO;
using StatsDataModel.Stats.Fields;

public abstract class EquipmentFieldCompiler
{
	public abstract void Compile(StreamWriter streamWriter);
	
	protected EquipmentFieldCompiler(StatObjectField statObjectField)
	{
		if (statObjectField == null)
		{
			throw new NullReferenceException("statObjectField");
		}
		this.statObjectField = statObjectField;
	}

	protected StatObjectField statObjectField;
}
}
